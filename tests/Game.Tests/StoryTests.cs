using UnityEngine;
using Xunit;

// The story of the mission chosen offline runs its subtitles on the label, then (or on a skip) its stage is loaded.
public class StoryTests : ServersTest
{
	static void story()
	{
		MissionSelectTests.missionSelect();
		MissionSelectTests.choose(2, "Offline");
		Assert.True(waitFor(() => Application.loadedLevelName == "Story"));
		Engine.Step();
	}

	[Fact]
	public void Story()
	{
		player("p7", "Nao");
		StreetTests.guildAccount(servers);
		story();
		UILabel subtitle = GameObject.Find("subtitle").GetComponent<UILabel>();
		Assert.Equal("#1", GameObject.Find("number").GetComponent<UILabel>().text);
		Assert.Equal("初陣", GameObject.Find("title").GetComponent<UILabel>().text);
		Assert.Equal("", subtitle.text);
		Engine.Run(1.5f);
		Assert.Equal("巨人が街に入り込んだ。", subtitle.text);
		Engine.Run(4f);
		Assert.Equal("立体機動で接近し うなじを狙え。", subtitle.text);
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Main_1", 5f));

		story();
		input("click skip");
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Main_1", 1.5f));
	}
}
