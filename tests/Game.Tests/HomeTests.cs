using UnityEngine;
using Xunit;

// Job 3: Home leads on to the title; coming back from the item gacha, the title's opening movie is skipped.
public class HomeTests : ServersTest
{
	[Fact]
	public void Home()
	{
		Application.LoadLevel("Opening");
		Engine.Step();
		Engine.Step();
		input("click done");
		Assert.Equal("Home", Application.loadedLevelName);
		Engine.Step();
		Assert.Equal("Opening", Application.loadedLevelName);
		Engine.Step();
		Assert.True(GameObject.Find("movie").activeSelf);

		player("p3", "Armin");
		// The gacha's way back as a new launch has it (Status's gacha page, which other tests open, sets it to Status).
		ItemGatyaManager.returnScene = "Home";
		Application.LoadLevel("ItemGatya");
		Engine.Step();
		input("click exit");
		Assert.True(waitFor(() => Application.loadedLevelName == "Opening"));
		Engine.Step();
		Assert.Null(GameObject.Find("movie"));
		Assert.Equal(HomeManager.MovieSkipMode.None, HomeManager.skipMode);
		input("click Start_main");
		Assert.NotNull(GameObject.Find("newsPrehab(Clone)"));
	}
}
