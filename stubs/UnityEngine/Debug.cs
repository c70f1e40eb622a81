// Stand-in for UnityEngine.Debug (Unity 4.x engine): the log goes to stdout and is kept in Debug.logs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Context arguments are ignored, isDebugBuild is always true, and DrawLine, DrawRay and Break
	/// do nothing, where Unity highlights the context object, draws in the Scene view and pauses
	/// the editor.
	/// </summary>
	public static class Debug
	{
		public static readonly List<string> logs = new List<string>();

		public static bool isDebugBuild { get { return true; } }

		static void Write(string level, object message)
		{
			string line = level + (message == null ? "Null" : message.ToString());
			lock (logs) logs.Add(line);
			Console.WriteLine(line);
		}

		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", Trace(exception)); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", Trace(exception)); }

		// The exception with its stack, less the frames of the reflection that called the game's method.
		static string Trace(Exception exception)
		{
			List<string> lines = new List<string>(exception.ToString().Split('\n'));
			lines.RemoveAll(l => l.TrimStart().StartsWith("at System.Reflection."));
			return string.Join("\n", lines);
		}
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }
	}
}
