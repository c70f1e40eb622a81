using UnityEngine;
using Xunit;

// Job 9: the Ranking scene after a mission, built from Scenes/Ranking, against the servers stand-in.
public class RankingTests : ServersTest
{
	// The scene as its loader builds it; each ranking list scrolls its own grid of cells.
	static void loadRanking(string name)
	{
		Object.Instantiate(Resources.Load("Scenes/Ranking"));
		foreach (string list in new[] { "ranking_scroll_container", "ranking_scroll_container_daily" }) {
			ScrollViewManager scroll = GameObject.Find(list).GetComponent<ScrollViewManager>();
			scroll.scrollView = scroll.GetComponent<UIScrollView>();
			scroll.grid = scroll.transform.FindChild("grid").GetComponent<UIGrid>();
			scroll.cell = scroll.grid.transform.FindChild("cell").gameObject;
		}
		RankingManager ranking = GameObject.Find("RankingManager").GetComponent<RankingManager>();
		ranking.notificationPrehab = (GameObject)Resources.Load("ScreenUtil/NotificationDialog");
	}

	// Two kills and an assist in a cleared mission 1 of 100 s: the exp and coins it earns reach the servers, the
	// score 6000 - min(6000, 10 × 100) + 200 × 2 + 100 × 1 is ranked, both lists show it, and next goes to Street.
	[Fact]
	public void RankingSendsTheResultAndShowsTheLists()
	{
		player("p9", "mikasa");
		SecurePrefs.SetString(GuildAccount.KEY_ACCOUNT_OBJ, "{\"id\":\"p9\",\"name\":\"mikasa\",\"itemEquipped\":[],\"itemAll\":[]}");
		Mission.selectedData = Mission.MissionData.getDataWithMissionCode(1);
		Mission.MissionData mission = Mission.selectedData;
		Result.lastResult = new Result();
		Result.lastResult.rank.iscleared = true;
		Result.lastResult.rank.cleartime = 100;
		Result.lastResult.rank.killnum = 2;
		Result.lastResult.rank.killsupportnum = 1;
		Engine.RegisterScene("Ranking", loadRanking);
		Engine.RegisterScene("Street", name => {});
		Application.LoadLevel("Ranking");

		Assert.True(waitFor(() => servers.game.ranks.Count == 1 && servers.game.players["p9"].playerexp > 0));
		Assert.Equal(5500, servers.game.ranks[0].score);
		Assert.Equal((2 * mission.RewardExp + mission.RewardExp / 2) * 2, servers.game.players["p9"].playerexp);
		Assert.True(waitFor(() => servers.guild.users["p9"].coins == mission.RewardCoin - RankingManager.BONBE_COST * Result.lastResult.bombe));
		Assert.True(waitFor(() => GameObject.Find("ranking_scroll_container_daily").GetComponent<ScrollViewManager>().getCellTotalNumber() == 1));
		foreach (string list in new[] { "ranking_scroll_container", "ranking_scroll_container_daily" }) {
			ScrollViewManager scroll = GameObject.Find(list).GetComponent<ScrollViewManager>();
			Assert.Equal(1, scroll.getCellTotalNumber());
			Assert.Equal("5500", scroll.getCellObject(0).transform.FindChild("cell_score").GetComponent<UILabel>().text);
		}
		// The result sheet counts up to the level and exp the servers answered.
		Assert.True(waitFor(() => GameObject.Find("level_o").GetComponent<UILabel>().text == "" + servers.game.players["p9"].playerlevel
			&& GameObject.Find("exp_o").GetComponent<UILabel>().text == "" + servers.game.players["p9"].playerexp));

		GameObject.Find("RankingManager").SendMessage("onFinalNextClicked");
		Engine.Step();
		Assert.Equal("Street", Application.loadedLevelName);
	}

	// The character window's rule: each level costs the exp of the character's skill level, and the level stops at ten
	// times the skill level, where the skill can be raised; a character already there gains nothing.
	[Fact]
	public void CharacterLevelStopsAtTenTimesItsSkillLevel()
	{
		player("p9", "mikasa");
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
