using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Jobs 8, 25, 29 and 30: a mission scene (Main_<n>) built from Scenes/Main, run by the engine stand-in's frames.
public class MissionPlayTests : EngineTest
{
	// The device's own player, the mission chosen before the scene, and the scene as its loader builds it.
	void loadMission(int missionNo)
	{
		GameManager.reset();
		SecurePrefs.SetString(FlagManager.OBJECT_SERVER_PLAYER, Server.toJson(new Server.Player("p1", "me")));
		SecurePrefs.SetString(GuildAccount.KEY_ACCOUNT_OBJ, "{\"id\":\"p1\",\"name\":\"me\",\"itemEquipped\":[],\"itemAll\":[]}");
		Mission.selectedData = Mission.MissionData.getDataWithMissionCode(missionNo);
		Engine.RegisterScene("Main_", name => {
			Object.Instantiate(Resources.Load("Scenes/Main"));
			GameObject.Find("Main Camera").tag = "MainCamera";
			// The scene's serialized list, which the engine makes empty rather than null.
			GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
			gm.PlayerList = new List<Player>();
			// The prefabs the scene's managers name.
			gm.QuestionPrehab = (GameObject)Resources.Load("SimpleDialog/Question");
			gm.informPrehab = (GameObject)Resources.Load("SimpleDialog/Inform");
			MessageManager messages = GameObject.Find("MessageManager").GetComponent<MessageManager>();
			messages.bigPrehab = messages.smallPrehab = (GameObject)Resources.Load("Scenes/MessageWindow");
		});
		Application.LoadLevel("Main_" + missionNo);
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
			Assert.True(seen["kyojin_" + kind + "(Clone)"].Count >= 3, kind + ": " + string.Join(",", seen["kyojin_" + kind + "(Clone)"]));
		}
		Assert.Contains(StateIds.Tutorial, seen["kyojin_tutorial(Clone)"]);

		BasicEnemy[] titans = EnemyManager.enemies.ToArray();
		foreach (BasicEnemy e in titans) {
			e.damageTo("marker_neck", 10, false, "me");
		}
		Engine.Run(1f);
		Assert.Empty(EnemyManager.enemies);
		Assert.Equal(6, Result.lastResult.rank.killnum);
		Assert.All(titans, e => Assert.Equal(StateIds.Dead, e.nowState));
	}
}
