using UnityEngine;
using Xunit;

public class PrefsTests {

	[Fact]
	public void FlagsAndSavedValuesSurviveRestart() {
		Engine.Reset();
		FlagManager.setFlag(FlagManager.FLAG_LANGUAGE_SELECTED, true);
		SecurePrefs.SetString(FlagManager.OBJECT_SERVER_PLAYER, "{\"playerid\":\"p1\"}");
		SecurePrefs.SetInt("QualitySetting", 1);
		SecurePrefs.DeleteKey("QualitySetting");
		Engine.Reset();
		Assert.True(FlagManager.getFlag(FlagManager.FLAG_LANGUAGE_SELECTED));
		Assert.Equal("{\"playerid\":\"p1\"}", SecurePrefs.GetString(FlagManager.OBJECT_SERVER_PLAYER, string.Empty));
		Assert.Equal(0, SecurePrefs.GetInt("QualitySetting", 0));
		SecurePrefs.DeleteKey(FlagManager.FLAG_LANGUAGE_SELECTED);
		SecurePrefs.DeleteKey(FlagManager.OBJECT_SERVER_PLAYER);
	}
}
