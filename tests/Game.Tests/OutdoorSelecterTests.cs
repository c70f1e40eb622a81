using UnityEngine;
using Xunit;

// Job 16: the gate choice before the field shows how many players are on the MMO server, and Go enters the field.
public class OutdoorSelecterTests : OutdoorTest
{
	[Fact]
	public void OutdoorSelecter()
	{
		me("alice", "Alice");
		known("bob", "Bob");
		Engine.RegisterScene("OutdoorSelecter", _ =>
			Object.Instantiate(((GameObject)Resources.Load("Scenes/OutdoorSelecter")).transform.Find("scene").gameObject));
		string field = null;
		Engine.RegisterScene("outdoor", name => field = name);
		Application.LoadLevel("OutdoorSelecter");
		Engine.Step();
		UILabel number = GameObject.Find("number").GetComponent<UILabel>();
		Assert.True(waitFor(() => number.text == LanguageManager.getString(336).Replace("@@", "0")));

		MMOConnecter.myId = "bob";
		MMOSocket.ConnectToServer(line => { }, () => { }, version => { }, () => { });
		Assert.True(waitFor(() => number.text == LanguageManager.getString(336).Replace("@@", "1"), 3f));

		SelectManager select = GameObject.Find("SelectManager").GetComponent<SelectManager>();
		Engine.Run(1f);
		select.OnEast();
		Assert.Equal("east", GameObject.Find("background").GetComponent<UISprite>().spriteName);
		Engine.Run(1f);
		select.OnGo();
		Assert.True(waitFor(() => field == "outdoor"));
		Assert.True(OnlineManager.isMMOMode);
		Assert.Equal(CharaPosition.PositionType.East, CharaPosition.type);
	}
}
