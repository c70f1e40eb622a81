using System.Linq;
using UnityEngine;
using Xunit;

// The outdoor field loads the horses, the dropped items and the map, registers on the MMO line server with the
// player's guild id and makes the player and its horse, which it rides; titans come; the report saved while on the field
// is kept when the field's menu suspends it, and the next entry offers it.
public class OutdoorFieldTests : OutdoorTest
{
	[Fact]
	public void OutdoorField()
	{
		string guildId = enterField();
		Assert.True(servers.mmo.users.ContainsKey(guildId));
		Assert.NotNull(MMONetwork.findByObjId("PlayerOf" + guildId));
		Assert.Equal(9, MapManager.alreadyRenderedMesh.Count);
		Assert.True(waitFor(() => GameObject.Find("OutdoorStatusMessage") == null, 10f));
		Assert.True(waitFor(() => EnemyManager.enemies != null && EnemyManager.enemies.Count == servers.mmo.titansNear));
		Assert.True(waitFor(() => OutdoorReport.isReportDataExisting, 5f));

		input("click menu_info");
		Engine.Run(1f);
		input("click btn_quit");
		input("click suspend");
		Assert.Equal(LanguageManager.getString(309), label("Question(Clone)/message"));
		input("click okButton");
		Assert.True(waitFor(() => Application.loadedLevelName == "Street"));
		Assert.True(OutdoorReport.isReportDataExisting);
		Assert.False(OnlineManager.isMMOMode);
		Assert.False(servers.mmo.users.ContainsKey(guildId));
		Vector3 saved = OutdoorReport.Report.position;

		Application.LoadLevel("OutdoorSelecter");
		Engine.Step();
		Assert.Equal(LanguageManager.getString(317), label("Inform(Clone)/message"));
		input("click okButton");
		Assert.True(waitFor(() => Application.loadedLevelName == "outdoor"));
		Assert.True(waitFor(() => Player.myPlayer != null, 30f));
		Assert.True(Vector2.Distance(Player.vecConvert(saved), Player.vecConvert(Player.myPlayer.transform.position)) < 0.01f);
	}
}
