using System.Linq;
using UnityEngine;
using Xunit;

// The Ranking scene after a mission (the shipped layout Scenes/Ranking), against the servers stand-in.
public class RankingTests : ServersTest
{
	static string label(string name)
	{
		return GameObject.Find(name)?.GetComponent<UILabel>().text;
	}

	// Taps anywhere on the sheet, each after the sheet's move, until the sheet asked for (or what shown looks for) shows.
	internal static void next(string sheet)
	{
		next(() => GameObject.Find(sheet) != null);
	}

	static void next(System.Func<bool> shown)
	{
		for (int i = 0; i < 4 && !shown(); i++) {
			input("click NextScreenColider");
			Engine.Run(3f);
		}
	}

	// After mission 1 cleared, Ranking's taps show the result, the character, the coins and the items won, then the
	// weekly and daily lists of the cleared runs, where the player's run stands below twelve others' and a run given up
	// does not; next goes to Street, with the coins shown on the guild account and the items shown in the saved player. The
	// pad, held as the mission ends and let go in Ranking, walks in Street. There the clear has completed the
	// achievement that start.txt gives for it: its gold notice's OK takes the gold and goes to the Hotel.
	[Fact]
	public void Ranking()
	{
		// Others' runs of mission 1 today: twelve cleared with scores above the player's, and one given up above them all.
		for (int i = 0; i < 13; i++) {
			servers.game.ranks.Add(new RankRecord { rankingid = "r" + i, playerid = "o" + i, playername = "o" + i, missionid = "1", time = System.DateTime.Now,
				iscleared = i < 12, score = i < 12 ? 1000000 + i : 2000000 });
		}
		player("p9", "rin");
		StreetTests.guildAccount(servers);
		MissionPlayTests.mission1();
		int coins = servers.guild.users["p9"].coins;
		int[] items = Server.Player.myPlayer().items;
		MissionPlayTests.kill(EnemyManager.enemies[0]);
		MissionPlayTests.hold("144 188");
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Ranking", 30f));
		input("touch 1 Ended 144 188");

		Assert.True(waitFor(() => servers.game.ranks.Count == 14 && label("level_o") == "" + servers.game.players["p9"].playerlevel
			&& label("exp_o") == "" + servers.game.players["p9"].playerexp));
		next("paramsWindow");
		string allCoins = label("allCoins_o");
		next("ItemDialogPrehab(Clone)");
		var shown = Object.FindObjectsOfType<UILabel>().Where(l => l.name.StartsWith("i_num_")).ToDictionary(l => l.name, l => l.text);
		Assert.NotEmpty(shown);
		input("click close");
		Engine.Run(1f);
		foreach (string list in new[] { "ranking_scroll_container", "ranking_scroll_container_daily" }) {
			ScrollViewManager scroll = GameObject.Find(list).GetComponent<ScrollViewManager>();
			Assert.Equal(13, scroll.getCellTotalNumber());
			Transform mine = scroll.getCellObject(12).transform;
			Assert.Equal("" + servers.game.ranks[13].score, mine.FindChild("cell_score").GetComponent<UILabel>().text);
			Assert.Equal(Color.red, mine.FindChild("cell_rank").GetComponent<UILabel>().color);
		}
		input("click paper_ranking/next");
		Engine.Step();
		Assert.Equal("Street", Application.loadedLevelName);
		Assert.True(waitFor(() => servers.guild.users["p9"].coins == coins + int.Parse(allCoins)));
		int[] now = Server.Player.myPlayer().items;
		Assert.Equal(shown, Enumerable.Range(0, now.Length).Where(i => now[i] > items[i]).ToDictionary(i => "i_num_" + i, i => "x" + (now[i] - items[i])));
		StreetTests.enter(StreetManager.manager, "Door_Mission");

		int gold = servers.game.players["p9"].gold;
		Assert.True(waitFor(() => GameObject.Find("longButton") != null));
		input("click longButton");
		Assert.True(waitFor(() => Application.loadedLevelName == "Hotel"));
		Assert.Equal(gold + servers.guild.achievements.Single(a => a.activity == "MissionClear").rewardNum, servers.game.players["p9"].gold);
	}

	// A fresh player's first try of mission 1 runs out of time while nobody has a run in its ranking: Ranking goes on
	// to its lists with the game's notice that the rankings have not loaded, and throws nothing.
	[Fact]
	public void EmptyRanking()
	{
		player("p9", "rin");
		StreetTests.guildAccount(servers);
		MissionPlayTests.mission1();
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Ranking", Mission.selectedData.storyData.timeleft + 10f));
		Assert.True(waitFor(() => servers.game.ranks.Count == 1 && label("level_o") == "" + servers.game.players["p9"].playerlevel));
		System.Func<bool> notice = () => Object.FindObjectsOfType<UILabel>().Any(l => l.text == LanguageManager.getString(197));
		next(notice);
		Assert.True(notice());
		Assert.Equal(0, GameObject.Find("ranking_scroll_container").GetComponent<ScrollViewManager>().getCellTotalNumber());
		lock (Debug.logs) Assert.DoesNotContain(Debug.logs, l => l.Contains("NullReferenceException"));
	}

	// The character window's rule: each level costs the exp of the character's skill level, and the level stops at ten
	// times the skill level, where the skill can be raised; a character already there gains nothing.
	[Fact]
	public void CharacterLevelStopsAtTenTimesItsSkillLevel()
	{
		player("p9", "rin");
		CharacterParams chara = CharacterParams.myChara();
		int cost = chara.skillexp_lv[chara.skilllevel - 1];
		int cap = 10 * chara.skilllevel;
		CharacterStateManager window = new GameObject("characterWindow").AddComponent<CharacterStateManager>();
		window.set(cost + 1, cap - 2, 0, chara.skilllevel);
		Assert.Equal(cap - 1, window.newLevel);
		Assert.Equal(1, window.newPoint);
		Assert.False(window.SkillFrag);
		window.set(10 * cost, cap - 1, 0, chara.skilllevel);
		Assert.Equal(cap, window.newLevel);
		Assert.False(window.MaxFlag);
		Assert.True(window.SkillFrag);
		window.set(cost, cap, 0, chara.skilllevel);
		Assert.Equal(cap, window.newLevel);
		Assert.True(window.MaxFlag);
	}
}
