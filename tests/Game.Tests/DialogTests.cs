using UnityEngine;
using Xunit;

// The dialogs: the title's question, whose cancel lets the name be sent again; the player dialog from a player's
// marker on the field, which closes, and opens the player's profile page over a loading tip until the page returns.
public class DialogTests : OutdoorTest
{
	[Fact]
	public void QuestionDialog_CancelRegistersNobody()
	{
		title();
		input("type namefield Tomo");
		input("click button");
		Assert.True(waitFor(() => GameObject.Find("Question(Clone)") != null));
		input("click cancelButton");
		Engine.Step();
		Assert.Null(GameObject.Find("Question(Clone)"));
		Assert.Empty(servers.game.players);
		input("click button");
		Assert.NotNull(GameObject.Find("Question(Clone)"));
	}

	[Fact]
	public void SmallServices_PlayerDialog()
	{
		enterField();
		Assert.True(waitFor(() => GameObject.Find("PlayerMarker") != null));
		input("click PlayerMarker");
		Engine.Step();
		Assert.Equal("Alice", GameObject.Find("player_dialog(Clone)/name").GetComponent<UILabel>().text);
		input("click close");
		Assert.True(waitFor(() => GameObject.Find("player_dialog(Clone)") == null));

		input("click PlayerMarker");
		Engine.Step();
		input("click site");
		WebViewObject page = Object.FindObjectOfType<WebViewObject>();
		Assert.Equal("http://profiles.example/users/alice/profile", page.url);
		Assert.True(waitFor(() => servers.guild.tips.Contains(GameObject.Find("prefab2D(Clone)/Label").GetComponent<UILabel>().text), 30f));
		input("page return");
		Engine.Step();
		Assert.True(GameObject.Find("player_dialog(Clone)") == null && page == null && GameObject.Find("prefab2D(Clone)") == null);
	}
}
