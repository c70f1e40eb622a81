using System;
using System.Linq;
using UnityEngine;
using Xunit;

// A titan taken down on the field counts in the report and drops an item, which the player picks up; riding back
// inside the wall completes the field, and its result lists the items (their coins go to the guild API) and the titans;
// Go goes back to the street.
public class OutdoorResultTests : OutdoorTest
{
	// The pad held toward a place on the field as the screen shows it (the camera's way is the pad's up) until done.
	internal static bool rideTo(Func<Vector3> to, Func<bool> done, float seconds)
	{
		input("touch 1 Began 144 128");
		Engine.Step();
		bool reached = Engine.RunUntil(() => {
			if (done()) return true;
			Vector3 way = Camera.main.transform.forward.ToFlatVector3(), d = (to() - Player.myPlayer.transform.position).ToFlatVector3();
			float a = Vector3.Angle(way, d) * Mathf.Sign(Vector3.Cross(way, d).y) * Mathf.Deg2Rad;
			input("touch 1 Moved " + (int)(144 + 60 * Mathf.Sin(a)) + " " + (int)(128 + 60 * Mathf.Cos(a)));
			return false;
		}, seconds);
		input("touch 1 Ended 144 128");
		return reached;
	}

	// The player rides to a titan on the field until its gauge shows, rides off and cuts it down.
	internal static void cutDown(BasicEnemy titan)
	{
		string id = titan.mmoObject.objId;
		Assert.True(rideTo(() => titan.transform.position, () => GameObject.Find(id + "@marker_lefttoe") != null, 30f));
		Assert.True(Engine.RunUntil(() => MissionPlayTests.button() == Player.RIGHT_BOTTOM_BTN_HORSE_RIDE_OFF, 2f));
		input("click r_btn_attack");
		MissionPlayTests.kill(titan);
	}

	[Fact]
	public void OutdoorResult()
	{
		servers.mmo.titansNear = 1;
		string guildId = enterField();
		Assert.True(waitFor(() => EnemyManager.enemies != null && EnemyManager.enemies.Count > 0 && MissionPlayTests.button() == Player.RIGHT_BOTTOM_BTN_HORSE_RIDE_OFF));
		BasicEnemy titan = EnemyManager.enemies[0];
		cutDown(titan);
		Assert.Equal(titan.titanData.displayedName, OutdoorReport.Report.killedTitans.Single().displayedName);

		Vector2 fell = Player.vecConvert(titan.transform.position);
		DroppedItem drop = null;
		Assert.True(waitFor(() => OutdoorReport.Report.droppedItem.Count == 1 || (drop = UnityEngine.Object.FindObjectsOfType<DroppedItem>().FirstOrDefault(d => Vector2.Distance(Player.vecConvert(d.transform.position), fell) < 1)) != null, 5f));
		Assert.True(rideTo(() => drop.transform.position, () => OutdoorReport.Report.droppedItem.Count == 1, 30f));
		DroppedItemData item = OutdoorReport.Report.droppedItem[0];
		// A called horse turns to the player but doesn't come: the engine stand-in's Animator has no horse controller to
		// move it into its run; so the player walks back to it.
		Assert.True(rideTo(() => HorseScript.myHorse.transform.position, () => MissionPlayTests.button() == Player.RIGHT_BOTTOM_BTN_HORSE_RIDE_ON, 60f));
		input("click r_btn_attack");
		Assert.True(Engine.RunUntil(() => MissionPlayTests.button() == Player.RIGHT_BOTTOM_BTN_HORSE_RIDE_OFF, 5f));
		Assert.True(rideTo(() => new Vector3(3000, 0, 3000), () => GameObject.Find("Question(Clone)") != null, 30f));
		Assert.Equal(LanguageManager.getString(305), label("Question(Clone)/message"));
		input("click okButton");
		Assert.True(waitFor(() => Application.loadedLevelName == "Result"));
		Assert.False(OutdoorReport.isReportDataExisting);
		Assert.False(servers.mmo.users.ContainsKey(guildId));

		Engine.Step();
		Assert.Equal(LanguageManager.getString(335) + " " + item.coinValue + "枚", label("UI Root/coin"));
		Assert.Equal(item.name + " x1 " + item.coinValue + "枚", label("item_0/title") + " " + label("item_0/num") + " " + label("item_0/coin"));
		Assert.True(waitFor(() => servers.guild.users[guildId].coins == item.coinValue));
		Engine.Run(1f);
		input("click titan");
		Engine.Step();
		Assert.Equal(titan.titanData.displayedName + " x1", label("item_0/title") + " " + label("item_0/num"));
		Engine.Run(1f);
		input("click go");
		Assert.True(waitFor(() => Application.loadedLevelName == "Street"));
	}
}
