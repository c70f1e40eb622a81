using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Street's achievement button shows the unread count from the guild API and the newest one; reading them on the
// page clears the badge. (The gold notice of an achievement completed by a mission's clear: RankingTests.)
public class AchievementTests : ServersTest
{
	GuildUser.Achievement done(string id)
	{
		GuildUser.Achievement a = new GuildUser.Achievement { id = id, progress = 1 };
		foreach (string lang in LanguageManager.LANG_NAMES) a.titles[lang] = id;
		return a;
	}

	[Fact]
	public void Achievements()
	{
		servers.guild.achievements = new List<GuildUser.Achievement> { done("a1"), done("a2"), new GuildUser.Achievement { id = "a3", progressMax = 5, progress = 2 } };
		player("p21", "rin");
		toStreet();
		Transform badge = GameObject.Find("UI Root/achievement").transform.Find("badge");
		Assert.False(badge.gameObject.activeSelf);
		Assert.True(waitFor(() => GameObject.Find("AchievementDialog(Clone)/sentence") != null));
		Assert.True(badge.gameObject.activeSelf);
		Assert.Equal("2", badge.Find("Label").GetComponent<UILabel>().text);
		Assert.Equal("a2", GameObject.Find("AchievementDialog(Clone)/sentence").GetComponent<UILabel>().text);

		input("click okButton");
		Assert.Equal("http://guild.example/achievement", Object.FindObjectOfType<WebViewObject>().url);
		input("page return");
		Assert.True(waitFor(() => !badge.gameObject.activeSelf));
		Assert.Null(Object.FindObjectOfType<WebViewObject>());
	}
}
