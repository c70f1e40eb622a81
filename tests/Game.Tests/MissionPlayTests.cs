using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Jobs 8, 25, 29 and 30: a mission scene (Main_<n>) built from Scenes/Main, run by the engine stand-in's frames.
public class MissionPlayTests : ServersTest
{
	// The device's own player (known to the servers), its guild account as the opening saved it, the mission
	// chosen, and the mission scene as its loader builds it.
	void loadMission(int missionNo)
	{
		Random.seed = missionNo;
		player("p1", "me");
		SecurePrefs.SetString(GuildAccount.KEY_ACCOUNT_OBJ, "{\"id\":\"p1\",\"name\":\"me\",\"itemEquipped\":[],\"itemAll\":[]}");
		Mission.selectedData = Mission.MissionData.getDataWithMissionCode(missionNo);
		Mission.isOnlineMode = false;
		Engine.RegisterScene("Ranking", name => {});
		Engine.RegisterScene("Main_", name => {
			GameManager.reset();
			Object.Instantiate(Resources.Load("Scenes/Main"));
			GameObject.Find("Main Camera").tag = "MainCamera";
			// The scene's serialized list, which the engine makes empty rather than null.
			GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
			gm.PlayerList = new List<Player>();
			// The prefabs the scene's managers name.
			gm.QuestionPrehab = (GameObject)Resources.Load("SimpleDialog/Question");
			gm.informPrehab = (GameObject)Resources.Load("SimpleDialog/Inform");
			GameObject.Find("Tutorialv2Manager").GetComponent<Tutorialv2Manager>().mainCamera = GameObject.Find("Main Camera");
			MessageManager messages = GameObject.Find("MessageManager").GetComponent<MessageManager>();
			messages.bigPrehab = messages.smallPrehab = (GameObject)Resources.Load("Scenes/MessageWindow");
		});
		Application.LoadLevel("Main_" + missionNo);
	}

	// Job 8: the mission's player and titans come into the scene; killing every titan clears the mission (the clear
	// flag saved, the clear logged on the servers) and the end goes to Ranking; the time running out fails it, a
	// revive is refused without gold and spends one gold through goldIncr.
	[Fact]
	public void MissionIsClearedByKillingTheTitansAndFailedByTime()
	{
		loadMission(1);
		Engine.Run(0.5f);
		Assert.Equal("player", Player.myPlayer.name);
		Assert.Equal(Mission.selectedData.gameData.titans.Length, EnemyManager.enemies.Count);
		Assert.Equal(Mission.selectedData.storyData.purpose, GameManager.manager.purpose.text);
		foreach (BasicEnemy e in EnemyManager.enemies.ToArray()) {
			e.damageTo("marker_neck", 10, false, "me");
		}
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Ranking", 30f));
		Assert.True(Result.lastResult.rank.iscleared);
		Assert.Equal(100, SecurePrefs.GetInt("CLEAR_FLAG_m_1", 0));
		Assert.True(waitFor(() => servers.guild.users["p1"].activities.Exists(a => a.Contains("MissionClear"))));

		Mission.selectedData.storyData.timeleft = 2;
		Application.LoadLevel("Main_1");
		Engine.Run(3f);
		Assert.True(GameManager.manager.isGameOvered);
		Assert.False(Result.lastResult.rank.iscleared);
		// Without gold the revive button offers gold for sale instead.
		GameManager.manager.ReviveBtn();
		SimpleDialog offer = Object.FindObjectOfType<SimpleDialog>();
		Assert.StartsWith(LanguageManager.getString(21), offer.message.text);
		offer.cancelButton.OnClick();
		Assert.True(GameManager.manager.isGameOvered);
		servers.game.players["p1"].gold = 1;
		Server.Player.myPlayer().reflesh();
		Assert.True(waitFor(() => Server.Player.myPlayer().json.gold == 1));
		GameManager.manager.ReviveBtn();
		SimpleDialog question = Object.FindObjectOfType<SimpleDialog>();
		Assert.StartsWith(LanguageManager.getString(19), question.message.text);
		question.okButton.OnClick();
		Assert.True(waitFor(() => !GameManager.manager.isGameOvered));
		Assert.Equal(0, servers.game.players["p1"].gold);
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Ranking", 10f));
	}

	// Job 25: in the tutorial (mission 0) the opening subtitle's tags start the steps in order: the pad step lets only
	// the pad work until the player has walked, then the anchor step lets only anchors work until one holds.
	[Fact]
	public void TutorialRunsTheStepsItsSubtitleTagsStart()
	{
		loadMission(0);
		Engine.Step();
		Assert.True(GameManager.manager.isTutorial);
		Assert.True(Engine.RunUntil(() => GameObject.Find("tutorial_joystick(Clone)") != null, 10f));
		Assert.Equal(FingerManager.TapLevel.PAD, FingerManager.manager.GetTapLevel());
		Assert.Null(GameObject.Find("tutorial_tap_wall(Clone)"));

		Input.SetTouches(new Touch(1, TouchPhase.Began, new Vector2(0, 32)));
		Engine.Step();
		Input.SetTouches(new Touch(1, TouchPhase.Moved, new Vector2(0, 64)));
		Assert.True(Engine.RunUntil(() => GameObject.Find("tutorial_tap_wall(Clone)") != null, 5f));
		Assert.Equal(FingerManager.TapLevel.ANCHOR, FingerManager.manager.GetTapLevel());

		Input.SetTouches(new Touch(1, TouchPhase.Ended, new Vector2(0, 64)));
		BasicEnemy titan = EnemyManager.enemies[0];
		EnemyManager.manager.onMarkerClick(new GameObject(titan.photonView.viewID + "@marker_neck"));
		Assert.True(Engine.RunUntil(() => FingerManager.manager.GetTapLevel() == FingerManager.TapLevel.ALL, 5f));
	}

	// Job 29: each kind of titan, spawned as the mission data does, goes from state to state as the frames run;
	// a hit on the neck kills it and the kill reaches EnemyManager.
	[Fact]
	public void TitansStepThroughTheirStatesAndDieByTheNeck()
	{
		loadMission(1);
		Engine.Step();
		GameManager.manager.isNoDamageMode = true;
		string[] kinds = { "crawl", "fall", "female", "odd", "tutorial" };
		for (int i = 0; i < kinds.Length; i++) {
			EnemyGenerater.Init(new GameData.TitanData("kyojin_" + kinds[i] + "+" + (10 * i - 20) + "|0|30+0|0|0|1+10+3+0.1+false+2+6+5+1+0+10"));
		}
		Dictionary<string, HashSet<StateIds>> seen = new Dictionary<string, HashSet<StateIds>>();
		for (float t = 0; t < 30; t += 1 / 30f) {
			Engine.Step();
			foreach (BasicEnemy e in EnemyManager.enemies ?? new ListX<BasicEnemy>()) {
				if (!seen.ContainsKey(e.name)) seen[e.name] = new HashSet<StateIds>();
				seen[e.name].Add(e.nowState);
			}
		}
		Assert.Equal(6, seen.Count);
		foreach (string kind in new[] { "simple", "crawl", "fall", "female", "odd" }) {
			Assert.True(seen["kyojin_" + kind + "(Clone)"].Count >= 2, kind + ": " + string.Join(",", seen["kyojin_" + kind + "(Clone)"]));
		}
		Assert.Contains(StateIds.Tutorial, seen["kyojin_tutorial(Clone)"]);

		BasicEnemy[] titans = EnemyManager.enemies.ToArray();
		foreach (BasicEnemy e in titans) {
			e.damageTo("marker_neck", 10, false, "me");
		}
		Engine.Run(1f);
		Assert.Empty(EnemyManager.enemies);
		Assert.Equal(6, Result.lastResult.rank.killnum);
		Assert.All(titans, e => Assert.True(e.isDead));
	}

	// A hit another client sends (the "damageToSync" message its BasicEnemy sends through the peer) damages the titan
	// here as that client's: this player's blade does not wear and the kill is not counted as this player's.
	[Fact]
	public void HitFromAnotherClientDamagesTheTitanAsTheirs()
	{
		loadMission(1);
		Engine.Run(0.5f);
		BasicEnemy titan = EnemyManager.enemies[0];
		float life = titan.lefttoe.life;
		titan.gameObject.SendMessage("damageToSync", ScreenUtil.makeDictionary(new[] { "wn", "dm", "an" }, new[] { "marker_lefttoe", "1", "armin" }));
		Assert.Equal(life - 1, titan.lefttoe.life);
		Assert.Equal(1f, Player.myPlayer.param.bladeLife);
		titan.gameObject.SendMessage("damageToSync", ScreenUtil.makeDictionary(new[] { "wn", "dm", "an" }, new[] { "marker_neck", "1", "armin" }));
		Assert.True(titan.isDead);
		Assert.Empty(EnemyManager.enemies);
		Assert.Equal(0, Result.lastResult.rank.killnum);
	}

	// Job 30: the player's stats come from the equipment; the stick moves the player, an anchor on a titan's
	// marker pulls it and burns gas, hits wear the blade, the charged skill doubles the attack, and damage
	// lowers the HP bar until the player dies.
	[Fact]
	public void PlayerMovesAnchorsAttacksAndDiesAsTheHudShows()
	{
		loadMission(1);
		Engine.Run(0.5f);
		Player me = Player.myPlayer;
		Assert.Equal(PlayerParameters.myParam().toArray(), me.param.toArray());
		Assert.StartsWith("BLADE_" + BladeParams.myBlade().name, me.rightBlade.name);
		UISlider gas = GameObject.Find("gas").GetComponent<UISlider>();
		UISlider hp = GameObject.Find("hp").GetComponent<UISlider>();

		// The left thumb on the pad, pushed up.
		Input.SetTouches(new Touch(1, TouchPhase.Began, new Vector2(0, 32)));
		Engine.Step();
		Input.SetTouches(new Touch(1, TouchPhase.Moved, new Vector2(0, 64)));
		Engine.Run(1f);
		Assert.True(me.transform.position.magnitude > 1);
		Assert.Equal(1f, gas.value);

		// A tap on the titan's toe marker shoots the anchor; flying on it burns gas.
		BasicEnemy titan = EnemyManager.enemies[0];
		EnemyManager.manager.onMarkerClick(new GameObject(titan.photonView.viewID + "@marker_lefttoe"));
		Engine.Run(1f);
		Assert.True(me.isDragging);
		Assert.True(gas.value < 1f);

		titan.damageTo("marker_lefttoe", 1, false, "me");
		titan.damageTo("marker_lefttoe", 1, false, "me");
		Assert.True(me.param.bladeLife < 0.8f);
		Assert.Equal(0f, GameObject.Find("4").GetComponent<UIWidget>().alpha);

		Input.SetTouches(new Touch(1, TouchPhase.Ended, new Vector2(0, 64)));
		Assert.True(Engine.RunUntil(() => SkillManager.isSkillable, 60f));
		float attack = me.param.attackPoint;
		GameObject.Find("r_btn_skill").GetComponent<UIButton>().OnClick();
		Engine.Run(0.5f);
		Assert.Equal(2 * attack, me.param.attackPoint);

		Engine.RunUntil(() => !me.param.isNoDamage, 60f);
		float before = me.param.hp;
		me.onPlayerDamaged(10, titan);
		Assert.Equal((before - 10) / me.param.life, hp.value);
		me.onPlayerDamaged(me.param.hp + 1, titan);
		Assert.Equal(0f, hp.value);
		Assert.True(GameManager.manager.isGameOvered);
	}
}
