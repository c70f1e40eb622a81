using UnityEngine;
using Xunit;

// Job 3: Home leads on to the title; coming back from the item gacha, the title's opening movie is skipped.
public class HomeTests : EngineTest
{
	[Fact]
	public void Home()
	{
		FlagManager.setFlag(FlagManager.FLAG_LANGUAGE_SELECTED, true);
		Engine.RegisterScene("Home", _ => new GameObject("HomeManager").AddComponent<HomeManager>());
		Engine.RegisterScene("Opening", _ => {
			Object.Instantiate(((GameObject)Resources.Load("Scenes/Opening")).transform.Find("scene").gameObject);
		});
		Application.LoadLevel("Home");
		Engine.Step();
		Assert.Equal("Opening", Application.loadedLevelName);
		Engine.Step();
		Assert.True(GameObject.Find("movie").activeSelf);

		HomeManager.skipMode = HomeManager.MovieSkipMode.SkipAndShowGatya;
		Application.LoadLevel("Home");
		Engine.Step();
		Engine.Step();
		Assert.Null(GameObject.Find("movie"));
		Assert.Equal(HomeManager.MovieSkipMode.None, HomeManager.skipMode);
		OpeningManager.manager.SendMessage("OnClickStart");
		Assert.NotNull(GameObject.Find("namePrehab(Clone)"));
	}
}
