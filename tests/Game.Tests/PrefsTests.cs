using UnityEngine;
using Xunit;

public class PrefsTests {

	[Fact]
	public void FlagsAndSavedValuesSurviveRestart() {
		Engine.Reset();
		FlagManager.setFlag(FlagManager.FLAG_LANGUAGE_SELECTED, true);
		SecurePrefs.SetString(FlagManager.OBJECT_SERVER_PLAYER, "{\"playerid\":\"p1\"}");
		OISetting.Quality = OISetting.QualityMode.Low;
		SecurePrefs.DeleteKey("QualitySetting");
		Engine.Reset();
		Assert.True(FlagManager.getFlag(FlagManager.FLAG_LANGUAGE_SELECTED));
		Assert.Equal("{\"playerid\":\"p1\"}", SecurePrefs.GetString(FlagManager.OBJECT_SERVER_PLAYER, string.Empty));
		Assert.Equal(OISetting.QualityMode.High, OISetting.Quality);
		SecurePrefs.DeleteKey(FlagManager.FLAG_LANGUAGE_SELECTED);
		SecurePrefs.DeleteKey(FlagManager.OBJECT_SERVER_PLAYER);
	}
}
