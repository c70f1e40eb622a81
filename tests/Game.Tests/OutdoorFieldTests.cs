using UnityEngine;
using Xunit;

// Job 17: the outdoor field loads the horses, the dropped items and the map, registers on the MMO line server and makes
// the player and its horse, which it rides; the report saved while on the field is kept when the field is suspended,
// and handed to the result when it is complete.
public class OutdoorFieldTests : OutdoorTest
{
	[Fact]
	public void OutdoorField()
	{
		string next = null;
		Engine.RegisterScene("Street", name => next = name);
		enterField();

		Assert.NotNull(MMONetwork.findByObjId("PlayerOfalice"));
		Assert.True(servers.mmo.users.ContainsKey("alice"));
		Assert.True(MapManager.alreadyRenderedMesh.Count == 9);
		Assert.True(waitFor(() => HorseScript.myHorse != null && HorseScript.myHorse.rider == Player.myPlayer, 10f));
		Assert.True(waitFor(() => GameObject.Find("OutdoorStatusMessage") == null, 10f));

		Assert.True(waitFor(() => OutdoorReport.isReportDataExisting, 3f));

		OutDoorManager.manager.SuspendMission();
		Assert.True(waitFor(() => next == "Street"));
		Assert.True(OutdoorReport.isReportDataExisting);
		Assert.False(OnlineManager.isMMOMode);
	}

	[Fact]
	public void CompletingTheFieldHandsTheReportToTheResult()
	{
		string next = null;
		Engine.RegisterScene("Result", name => next = name);
		enterField();
		Assert.True(waitFor(() => OutdoorReport.isReportDataExisting, 10f));
		OutdoorReport report = OutdoorReport.Report;

		OutDoorManager.manager.CompleteMission();
		Assert.True(waitFor(() => next == "Result"));
		Assert.Same(report, OutdoorResultManager.report);
		Assert.False(OutdoorReport.isReportDataExisting);
		Assert.False(servers.mmo.users.ContainsKey("alice"));
	}
}
