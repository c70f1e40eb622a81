// Stand-in for UnityEngine.Input (Unity 4.x engine): touches, mouse, keys and axes are state that the host or a test sets;
// "Down"/"Up" hold for the frame after the state changed. As on a device, the first touch also moves the mouse and holds
// button 0; a touch that began or moved is stationary from the next frame on, one that ended or was canceled is gone.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static Touch[] touches = new Touch[0];
		static Vector3 mouse = Vector3.zero;
		static readonly bool[] buttons = new bool[3];
		static readonly bool[] buttonsBefore = new bool[3];
		static readonly HashSet<string> keys = new HashSet<string>();
		static readonly HashSet<string> keysBefore = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static void SetTouches(params Touch[] current)
		{
			touches = current == null ? new Touch[0] : (Touch[])current.Clone();
			if (touches.Length > 0) mouse = touches[0].position;
			buttons[0] = touches.Length > 0 && touches[0].phase != TouchPhase.Ended && touches[0].phase != TouchPhase.Canceled;
		}
		public static void SetMouse(Vector3 position, bool button0) { SetMouse(position, button0, false); }
		public static void SetMouse(Vector3 position, bool button0, bool button1)
		{
			mouse = position;
			buttons[0] = button0;
			buttons[1] = button1;
		}
		public static void SetKey(KeyCode key, bool down) { SetKey(NameOf(key), down); }
		public static void SetKey(string name, bool down)
		{
			if (down) keys.Add(name.ToLowerInvariant());
			else keys.Remove(name.ToLowerInvariant());
		}
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool multiTouchEnabled { get; set; } = true;
		/// <summary>
		/// Fixed at true in this stub, while Unity reports what the device supports.
		/// </summary>
		public static bool touchSupported { get { return true; } }

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttons[button] && !buttonsBefore[button]; }
		public static bool GetMouseButtonUp(int button) { return !buttons[button] && buttonsBefore[button]; }

		/// <summary>
		/// A key name the engine does not know gives false here, while Unity throws an
		/// ArgumentException.
		/// </summary>
		public static bool GetKey(string name) { return keys.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyDown(string name) { string n = name.ToLowerInvariant(); return keys.Contains(n) && !keysBefore.Contains(n); }
		public static bool GetKeyUp(string name) { string n = name.ToLowerInvariant(); return !keys.Contains(n) && keysBefore.Contains(n); }
		public static bool GetKey(KeyCode key) { return GetKey(NameOf(key)); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(NameOf(key)); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(NameOf(key)); }
		public static bool anyKey { get { return keys.Count > 0 || buttons[0] || buttons[1] || buttons[2]; } }
		public static bool anyKeyDown { get { return keys.Count > keysBefore.Count || GetMouseButtonDown(0); } }

		/// <summary>
		/// An axis that was never set gives 0 here, while Unity throws an ArgumentException for an
		/// axis missing from its Input Manager.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		/// <summary>
		/// Returns the same value as GetAxis here, while Unity's raw value skips smoothing.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		/// <summary>
		/// Reads a key of the same name here, while Unity looks the button up in its Input Manager
		/// and throws if it is not set up.
		/// </summary>
		public static bool GetButton(string buttonName) { return GetKey(buttonName); }
		public static bool GetButtonDown(string buttonName) { return GetKeyDown(buttonName); }
		public static bool GetButtonUp(string buttonName) { return GetKeyUp(buttonName); }

		// The name the engine gives a key in GetKey(string).
		static string NameOf(KeyCode key)
		{
			switch (key)
			{
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightShift: return "right shift";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.RightControl: return "right ctrl";
				case KeyCode.Mouse0: return "mouse 0";
				case KeyCode.Mouse1: return "mouse 1";
				case KeyCode.Mouse2: return "mouse 2";
			}
			if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) return ((int)(key - KeyCode.Alpha0)).ToString();
			return key.ToString().ToLowerInvariant();
		}

		internal static void EndFrame()
		{
			touches = Array.FindAll(touches, t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);
			for (int i = 0; i < touches.Length; i++)
			{
				if (touches[i].phase == TouchPhase.Began || touches[i].phase == TouchPhase.Moved) touches[i].phase = TouchPhase.Stationary;
				touches[i].deltaPosition = Vector2.zero;
			}
			buttons.CopyTo(buttonsBefore, 0);
			keysBefore.Clear();
			keysBefore.UnionWith(keys);
		}

		internal static void Clear()
		{
			touches = new Touch[0];
			mouse = Vector3.zero;
			for (int i = 0; i < 3; i++) buttons[i] = buttonsBefore[i] = false;
			keys.Clear();
			keysBefore.Clear();
			axes.Clear();
		}
	}
}
