using UnityEngine;
using Xunit;

// Job 21: the achievement button's unread badge and the gold notice, from the guild API stand-in.
public class AchievementTests : ServersTest
{
	GameObject badge;
	UILabel count;

	void button()
	{
		GameObject root = new GameObject("UI Root");
		GameObject achievement = new GameObject("achievement");
		achievement.transform.parent = root.transform;
		badge = new GameObject("badge");
		badge.transform.parent = achievement.transform;
		badge.SetActive(false);
		GameObject label = new GameObject("Label");
		label.transform.parent = badge.transform;
		count = label.AddComponent<UILabel>();
		achievement.AddComponent<AchievementButton>();
	}

	GuildUser.Achievement done(string id)
	{
		GuildUser.Achievement a = new GuildUser.Achievement { id = id, progress = 1 };
		foreach (string lang in LanguageManager.LANG_NAMES) a.titles[lang] = id;
		return a;
	}

	[Fact]
	public void Achievements()
	{
		player("p21", "rin");
		GuildUser user = servers.guild.user("p21");
		user.achievements.Add(done("a1"));
		user.achievements.Add(done("a2"));
		user.achievements.Add(new GuildUser.Achievement { id = "a3", progressMax = 5, progress = 2 });
		button();
		Assert.True(waitFor(() => badge.activeSelf));
		Assert.Equal("2", count.text);
	}

	[Fact]
	public void GoldNotice_TakesTheGoldAndGoesToHotel()
	{
		player("p21", "rin");
		servers.guild.user("p21").goldNotice = 1000;
		Engine.RegisterScene("Hotel", level => { });
		button();
		Assert.True(waitFor(() => GameObject.Find("AchievementDialog(Clone)") != null));
		GameObject.Find("AchievementDialog(Clone)").GetComponent<AchievementDialog>().SendMessage("OnClickButton");
		Assert.True(waitFor(() => Application.loadedLevelName == "Hotel"));
		Assert.Equal(1000, servers.game.players["p21"].gold);
	}
}
