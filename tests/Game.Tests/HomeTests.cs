using UnityEngine;
using Xunit;

public class HomeTests : EngineTest
{
	[Fact]
	public void Home()
	{
		Engine.RegisterScene("Home", _ => new GameObject("HomeManager").AddComponent<HomeManager>());
		Engine.RegisterScene("Opening", _ => { });
		Application.LoadLevel("Home");
		Engine.Step();
		Assert.Equal("Opening", Application.loadedLevelName);
	}
}
