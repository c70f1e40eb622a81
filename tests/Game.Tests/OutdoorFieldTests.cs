using UnityEngine;
using Xunit;

// Job 17: the outdoor field loads the horses, the dropped items and the map, registers on the MMO line server and makes
// the player and its horse, which it rides; the report saved while on the field is kept when the field is suspended.
public class OutdoorFieldTests : OutdoorTest
{
	[Fact]
	public void OutdoorField()
	{
		me("alice", "Alice");
		// As the gate choice leaves them.
		OnlineManager.isMMOMode = true;
		Mission.isOnlineMode = false;
		Engine.RegisterScene("outdoor", _ => {
			Object.Instantiate(((GameObject)Resources.Load("Scenes/Outdoor")).transform.Find("scene").gameObject);
			GameObject.Find("Main Camera").tag = "MainCamera";
		});
		string next = null;
		Engine.RegisterScene("Street", name => next = name);
		Engine.RegisterScene("Result", name => next = name);
		Application.LoadLevel("outdoor");

		Assert.True(waitFor(() => MMONetwork.findByObjId("PlayerOfalice") != null, 20f));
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
}
