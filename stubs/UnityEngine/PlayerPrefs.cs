// Stand-in for UnityEngine.PlayerPrefs (Unity 4.x engine): kept in a file in the data folder (env GAME_DATA_DIR), written on each
// change, read at start and on Engine.Reset, so that a restart keeps them.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Stores each value as a kind letter and invariant-culture text in a JSON file, unlike Unity,
	/// which uses the registry or a per-platform preferences file.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		static PlayerPrefs() { Load(); }

		static string FilePath() { return Path.Combine(Application.DataFolder(), "playerprefs.json"); }

		internal static void Load()
		{
			lock (values)
			{
				values.Clear();
				string path = FilePath();
				if (!File.Exists(path)) return;
				Dictionary<string, string[]> saved = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path));
				foreach (KeyValuePair<string, string[]> kv in saved)
				{
					string kind = kv.Value[0], text = kv.Value[1];
					if (kind == "i") values[kv.Key] = int.Parse(text, CultureInfo.InvariantCulture);
					else if (kind == "f") values[kv.Key] = float.Parse(text, CultureInfo.InvariantCulture);
					else values[kv.Key] = text;
				}
			}
		}

		public static void Save()
		{
			lock (values)
			{
				Dictionary<string, string[]> saved = new Dictionary<string, string[]>();
				foreach (KeyValuePair<string, object> kv in values)
				{
					string kind = kv.Value is int ? "i" : (kv.Value is float ? "f" : "s");
					saved[kv.Key] = new[] { kind, string.Format(CultureInfo.InvariantCulture, "{0}", kv.Value) };
				}
				File.WriteAllText(FilePath(), JsonSerializer.Serialize(saved));
			}
		}

		static void Set(string key, object value)
		{
			lock (values) values[key] = value;
			// Writes the whole file to disk on every change, unlike Unity, which writes only on
			// Save or when the application quits.
			Save();
		}
		static T Get<T>(string key, T defaultValue)
		{
			lock (values) return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static bool HasKey(string key) { lock (values) return values.ContainsKey(key); }
		public static void DeleteKey(string key)
		{
			lock (values) values.Remove(key);
			Save();
		}
		public static void DeleteAll()
		{
			lock (values) values.Clear();
			Save();
		}
	}
}
