using UnityEngine;
using Xunit;

// Job 7: the story of the chosen mission runs its subtitles on the label, then (or on a skip) its stage is loaded.
public class StoryTests : EngineTest
{
	StoryManager manager;

	void scene()
	{
		Engine.RegisterScene("Story", _ => {
			foreach (string label in new[] { "title", "subtitle", "number" }) new GameObject(label).AddComponent<UILabel>();
			manager = new GameObject("StoryManager").AddComponent<StoryManager>();
		});
		Engine.RegisterScene("Main_", _ => { });
		Application.LoadLevel("Story");
		Engine.Step();
	}

	[Fact]
	public void Story()
	{
		Mission.selectedData = Mission.MissionData.getDataWithMissionCode(2);
		scene();
		UILabel subtitle = GameObject.Find("subtitle").GetComponent<UILabel>();
		Assert.Equal("#2", GameObject.Find("number").GetComponent<UILabel>().text);
		Assert.Equal("南門の防衛", GameObject.Find("title").GetComponent<UILabel>().text);
		Assert.Equal("", subtitle.text);
		Engine.Run(1.5f);
		Assert.Equal("巨人が街に入り込んだ。", subtitle.text);
		Engine.Run(4f);
		Assert.Equal("立体機動で接近し うなじを狙え。", subtitle.text);
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Main_2", 5f));

		scene();
		manager.SendMessage("OnClickSkip");
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Main_2", 1.5f));
	}
}
