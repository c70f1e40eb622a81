using UnityEngine;
using Xunit;

// The gate choice before the field shows how many players are on the MMO server and follows it; a gate tapped
// and Go enter the field in MMO mode at that gate.
public class OutdoorSelecterTests : OutdoorTest
{
	[Fact]
	public void OutdoorSelecter()
	{
		me("alice", "Alice");
		Application.LoadLevel("OutdoorSelecter");
		Engine.Step();
		Assert.True(waitFor(() => label("number") == LanguageManager.getString(336).Replace("@@", "0")));
		second();
		Assert.True(waitFor(() => label("number") == LanguageManager.getString(336).Replace("@@", "1"), 3f));

		Engine.Run(1f);
		input("click east");
		Assert.Equal("east", GameObject.Find("background").GetComponent<UISprite>().spriteName);
		Assert.Equal(LanguageManager.getString(327), label("title"));
		Engine.Run(1f);
		input("click go");
		Assert.True(waitFor(() => Application.loadedLevelName == "outdoor"));
		Assert.True(OnlineManager.isMMOMode);
		Assert.Equal(CharaPosition.PositionType.East, CharaPosition.type);
	}
}
