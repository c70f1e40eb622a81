/*
 * Sets a flag, a saved player string and the quality mode, restarts the engine and checks that all
 * three come back from the prefs. Deleting "QualitySetting" then brings the quality back to High
 * on the next restart.
 */
using UnityEngine;
using Xunit;

public class PrefsTests : EngineTest {

	[Fact]
	public void FlagsAndSavedValuesSurviveRestart() {
		FlagManager.setFlag(FlagManager.FLAG_LANGUAGE_SELECTED, true);
		SecurePrefs.SetString(FlagManager.OBJECT_SERVER_PLAYER, "{\"playerid\":\"p1\"}");
		OISetting.Quality = OISetting.QualityMode.Low;
		Engine.Reset();
		Assert.True(FlagManager.getFlag(FlagManager.FLAG_LANGUAGE_SELECTED));
		Assert.Equal("{\"playerid\":\"p1\"}", SecurePrefs.GetString(FlagManager.OBJECT_SERVER_PLAYER, string.Empty));
		Assert.Equal(OISetting.QualityMode.Low, OISetting.Quality);
		SecurePrefs.DeleteKey("QualitySetting");
		Engine.Reset();
		Assert.Equal(OISetting.QualityMode.High, OISetting.Quality);
	}
}
