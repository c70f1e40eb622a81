using System.Collections.Generic;
using UnityEngine;
using Xunit;

// A mission scene (Main_<n>, the shipped layout Scenes/Main) played with the pad, taps on the
// titans' weak points and the attack button, as a user plays it.
public class MissionPlayTests : ServersTest
{
	// The pad's centre (jog_shadow's anchor, 0.15 0.2 of the 960×640 screen) and the pad pushed up and to the right.
	const string pad = "144 128", push = "212 173";

	// Mission 1 chosen offline in mission select from Street, its story skipped.
	internal static void mission1()
	{
		Random.seed = 1;
		mission(1);
	}

	// A mission chosen offline in mission select, on a device that has cleared the one before it, its story skipped.
	static void mission(int missionNo)
	{
		SecurePrefs.SetInt("CLEAR_FLAG_m_" + (missionNo - 1), 100);
		MissionSelectTests.missionSelect();
		MissionSelectTests.choose(missionNo + 1, "Offline");
		Assert.True(waitFor(() => Application.loadedLevelName == "Story"));
		Engine.Step();
		input("click skip");
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Main_" + missionNo, 1.5f));
		Engine.Run(1f);
	}

	// What the action button offers now.
	internal static string button()
	{
		return GameObject.Find("r_btn_attack").GetComponent<UISprite>().spriteName;
	}

	internal static void hold(string to)
	{
		input("touch 1 Began " + pad);
		Engine.Step();
		input("touch 1 Moved " + to);
	}

	// The right thumb drags across the screen, turning the camera, until one of the weak points' gauges shows.
	static void look(params string[] gauges)
	{
		for (int i = 0; i < 12 && System.Array.TrueForAll(gauges, g => GameObject.Find(g) == null); i++) {
			input("touch 2 Began 200 400");
			Engine.Step();
			input("touch 2 Moved 300 400");
			Engine.Step();
			input("touch 2 Ended 300 400");
			Engine.Run(0.5f);
		}
	}

	// With the pad held, a tap on the gauge of a titan's weak point anchors on it and the pad swings the player round it
	// until the attack button offers the cut, which a tap makes (or the thumb lets go, where the gauge has gone or the cut doesn't
	// come).
	internal static void cut(string gauge)
	{
		look(gauge);
		hold(push);
		if (Host.Do("click " + gauge) && Engine.RunUntil(() => button() == Player.RIGHT_BOTTOM_BTN_ATTACK_LEG || button() == Player.RIGHT_BOTTOM_BTN_ATTACK_HEAD, 20f)) {
			input("click r_btn_attack");
			Engine.Run(0.3f);
		}
		input("touch 1 Ended " + push);
	}

	// The titan's gauge that shows is cut until it falls: the left toe's cuts bring it to its knees, and its nape's kill it (a
	// cut may leave a weak point some life). Its gauges are named by its photon view id, or by its MMO object id on the field.
	internal static void kill(BasicEnemy titan)
	{
		string id = OnlineManager.isMMOMode ? titan.mmoObject.objId : "" + titan.photonView.viewID;
		string toe = id + "@marker_lefttoe", neck = id + "@marker_neck";
		for (float until = Time.unscaledTime + 180; !titan.isDead && Time.unscaledTime < until; ) {
			look(neck, toe);
			string shown = GameObject.Find(neck) != null ? neck : toe;
			if (GameObject.Find(shown) != null) cut(shown);
			Engine.Run(0.5f);
		}
		Assert.True(titan.isDead);
	}

	// Mission 1's titan falls to the player's cuts, which clears the mission (the clear flag saved, the clear logged
	// on the servers) and its end goes to Ranking; chosen again and left alone, the time runs out and it fails.
	[Fact]
	public void MissionPlay()
	{
		player("p1", "me");
		StreetTests.guildAccount(servers);
		mission1();
		Assert.Equal("player", Player.myPlayer.name);
		Assert.Equal(Mission.selectedData.storyData.purpose, GameObject.Find("purpose").GetComponent<UILabel>().text);
		kill(EnemyManager.enemies[0]);
		Assert.Empty(EnemyManager.enemies);
		Assert.Equal(1, Result.lastResult.rank.killnum);
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Ranking", 30f));
		Assert.True(Result.lastResult.rank.iscleared);
		Assert.Equal(100, SecurePrefs.GetInt("CLEAR_FLAG_m_1", 0));
		Assert.True(waitFor(() => servers.guild.users["p1"].activities.Exists(a => a.Contains("MissionClear"))));

		mission1();
		Assert.True(Engine.RunUntil(() => GameManager.manager.isGameOvered, Mission.selectedData.storyData.timeleft));
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Ranking", 10f));
		Assert.False(Result.lastResult.rank.iscleared);
	}

	// The titans of each kind that the missions' data send go from state to state as the frames run (the cuts of
	// the simple and the tutorial titans are tested elsewhere).
	[Fact]
	public void Titans()
	{
		player("p1", "me");
		StreetTests.guildAccount(servers);
		mission(5);
		Dictionary<string, HashSet<StateIds>> seen = new Dictionary<string, HashSet<StateIds>>();
		foreach (int missionNo in new[] { 5, 7, 8, 9 }) {
			if (missionNo != 5) mission(missionNo);
			for (float t = 0; t < 30; t += 1 / 30f) {
				Engine.Step();
				foreach (BasicEnemy e in EnemyManager.enemies ?? new ListX<BasicEnemy>()) {
					if (!seen.ContainsKey(e.name)) seen[e.name] = new HashSet<StateIds>();
					seen[e.name].Add(e.nowState);
				}
			}
		}
		foreach (string kind in new[] { "simple", "crawl", "fall", "odd", "female" }) {
			Assert.True(seen["kyojin_" + kind + "(Clone)"].Count >= 2, kind + ": " + string.Join(",", seen["kyojin_" + kind + "(Clone)"]));
		}
	}

	// A first launch registers its player and lands in the tutorial, whose steps go one by one: the pad alone
	// until the player has walked, then anchors alone until a tap on a wall holds; its titan's cuts end it in Street.
	[Fact]
	public void Tutorial()
	{
		title();
		input("type namefield Tomo5");
		input("click button");
		Assert.True(waitFor(() => GameObject.Find("Question(Clone)") != null));
		input("click okButton");
		Assert.True(waitFor(() => Application.loadedLevelName == "Main_0"));

		Assert.True(waitFor(() => GameObject.Find("tutorial_joystick(Clone)") != null));
		Assert.Equal(FingerManager.TapLevel.PAD, FingerManager.manager.GetTapLevel());
		hold("144 192");
		Assert.True(Engine.RunUntil(() => FingerManager.manager.GetTapLevel() != FingerManager.TapLevel.PAD, 5f));
		input("touch 1 Ended 144 192");
		Assert.True(Engine.RunUntil(() => GameObject.Find("tutorial_tap_wall(Clone)") != null, 10f));
		Assert.Equal(FingerManager.TapLevel.ANCHOR, FingerManager.manager.GetTapLevel());
		input("touch 2 Began 300 150");
		Engine.Step();
		input("touch 2 Ended 300 150");
		Assert.True(Engine.RunUntil(() => FingerManager.manager.GetTapLevel() == FingerManager.TapLevel.ALL, 5f));
		Assert.True(Player.myPlayer.anchorManager.isMainAnchorAttached());

		kill(EnemyManager.enemies[0]);
		Assert.True(waitFor(() => Application.loadedLevelName == "Street"));
		Assert.Equal(100, SecurePrefs.GetInt("CLEAR_FLAG_m_0", 0));
		Assert.Contains(servers.game.ranks, r => r.missionid == "0" && r.playername == "Tomo5");
	}
}
