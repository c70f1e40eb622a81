using UnityEngine;

/// <summary>
/// The game's saved values (player object, flags, coins, clear and read marks) over PlayerPrefs,
/// stored as they are; each change is saved at once so that it outlives the app being killed.
/// </summary>
public static class SecurePrefs {

	public static int GetInt(string key, int defaultValue) {
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	public static string GetString(string key, string defaultValue) {
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	public static void DeleteKey(string key) {
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save();
	}
}
