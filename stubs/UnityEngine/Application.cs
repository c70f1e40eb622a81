// Stand-in for UnityEngine.Application (Unity 4.x engine): the level loaded through the host's loaders, URLs opened, quitting.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, OpenURL here only records and logs the address, Quit only sets Engine.quit,
	/// and loadedLevel is always 0 rather than the loaded level's build index.
	/// </summary>
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get { return 0; } }
		public static string lastOpenedURL { get; private set; }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string unityVersion { get { return "4.6.9f1"; } }
		public static string persistentDataPath { get { return DataFolder(); } }
		public static string temporaryCachePath { get { return Path.Combine(DataFolder(), "cache"); } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		internal static string DataFolder()
		{
			string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-data");
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
			Debug.Log("OpenURL " + url);
		}
		public static void Quit() { Engine.quit = true; }

		internal static void Reset()
		{
			loadedLevelName = "";
			lastOpenedURL = null;
		}
	}
}
