/// <summary>
/// Saved on/off flags and the keys of saved values; a flag never set reads false.
/// </summary>
public static class FlagManager {

	public const string FLAG_DONE_FIRST_LAUNCH = "FLAG_DONE_FIRST_LAUNCH";
	public const string FLAG_LANGUAGE_SELECTED = "FLAG_LANGUAGE_SELECTED";
	public const string FLAG_CONNECTED_PORTAL = "FLAG_CONNECTED_PORTAL";
	public const string FLAG_DONE_GOING_STATUS = "FLAG_DONE_GOING_STATUS";
	public const string BOOL_IS_NORMAL_CAMERA = "BOOL_IS_NORMAL_CAMERA";
	public const string OBJECT_SERVER_PLAYER = "OBJECT_SERVER_PLAYER";
	public const string VALUE_NORMAL_COINS = "VALUE_NORMAL_COINS";

	public static bool getFlag(string key) {
		return SecurePrefs.GetInt(key, 0) == 1;
	}

	public static void setFlag(string key, bool value) {
		SecurePrefs.SetInt(key, value ? 1 : 0);
	}
}
