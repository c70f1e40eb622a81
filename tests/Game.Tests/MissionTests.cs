/*
 * Reads every language's mission table and checks each row against its game and story data, and
 * that only the first two missions start open. It then checks the unlock chain and the error
 * logged for a short row. The tests share the static language setting and the clear flags; the
 * parse test puts Japanese back at its end. Clearing a mission writes the flags the later checks
 * read.
 */
using Xunit;

// The mission tables mission_<n>_<lang> as Mission.MissionData reads them, and the clear flags that open them (a clear is also
// logged to the guild API).
public class MissionTests : ServersTest
{
	[Fact]
	public void MissionTables_ParseInEveryLanguage()
	{
		// Each pass sets nowLanguage before allMissionDatas, so that language's table is the one
		// read.
		for (int lang = 0; lang < LanguageManager.LANG_NAMES.Length; lang++) {
			LanguageManager.nowLanguage = lang;
			ListX<Mission.MissionData> all = Mission.MissionData.allMissionDatas();
			for (int n = 0; n < Mission.MISSION_NUM; n++) {
				Mission.MissionData m = all[n];
				Assert.Equal(n, m.Id);
				Assert.Equal(n, m.stageNo);
				Assert.False(m.isQuest);
				Assert.True(m.isOfflineEnabled);
				Assert.NotNull(m.enddate);
				// titanNum must equal the sum of generateNum over the stage's titans.
				Assert.Equal(m.titanNum, System.Linq.Enumerable.Sum(m.gameData.titans, t => t.generateNum));
				Assert.Equal(m.MissionName, m.storyData.title);
				Assert.NotEmpty(m.storyData.subtitles);
				Assert.Contains(m.storyData.gameSubtitles, g => g.label == "opening");
				// Before any clear only missions 0 and 1 are open.
				Assert.Equal(n < 2, m.isOpened);
			}
		}
		// No row in any language may have logged a "broken" message.
		lock (UnityEngine.Debug.logs) Assert.DoesNotContain(UnityEngine.Debug.logs, l => l.ToString().Contains("broken"));
		// The loaded language outlives Engine.Reset; the other tests read Japanese.
		LanguageManager.nowLanguage = LanguageManager.LANG_JA;
	}

	[Fact]
	public void Mission_ClearingOneOpensTheNext()
	{
		Assert.False(Mission.MissionData.getDataWithMissionCode(3).isOpened);
		// Clearing 2 opens 3 only; 4 stays closed until 3 is cleared.
		Mission.MissionData.getDataWithMissionCode(2).clear();
		Mission.MissionData third = Mission.MissionData.getDataWithMissionCode(3);
		Assert.True(third.isOpened);
		Assert.False(third.isCleared);
		Assert.True(Mission.MissionData.getDataWithMissionCode(2).isCleared);
		Assert.False(Mission.MissionData.getDataWithMissionCode(4).isOpened);
	}

	[Fact]
	public void MissionData_ABrokenLineIsReportedAndStaysClosed()
	{
		// Clearing 4 opens mission 5 for a whole row, yet this eight-field line is short, so it
		// logs the broken message and stays closed; its id is still read from the first field.
		Mission.MissionData.getDataWithMissionCode(4).clear();
		var m = new Mission.MissionData("5,false,true,true,8,Cut Short,summary,detail");
		lock (UnityEngine.Debug.logs) Assert.Contains(UnityEngine.Debug.logs, l => l.ToString().Contains("Mission data [Cut Short(5)] is broken."));
		Assert.False(m.isOpened);
		Assert.Equal(5, m.Id);
	}
}
