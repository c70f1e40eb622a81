using UnityEngine;
using Xunit;

// Home, where Language's done goes, leads on to the title, whose opening movie plays.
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
	}
}
