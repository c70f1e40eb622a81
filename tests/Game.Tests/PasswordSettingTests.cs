using UnityEngine;
using Xunit;

// The title's portal button leads to the password setting, which joins the player to a portal account (one of the
// servers' starting accounts) through user/appauth; a wrong password is refused.
public class PasswordSettingTests : ServersTest
{
	static string ok(string id, string pass)
	{
		ServersTest.title();
		Assert.True(waitFor(() => GameObject.Find("newsPrehab(Clone)") != null));
		input("click zenvetra");
		Assert.Equal("PasswordSetting", Application.loadedLevelName);
		Engine.Step();
		input("type idField " + id);
		input("type passField " + pass);
		input("click button_ok");
		Assert.True(waitFor(() => GameObject.Find("Inform(Clone)") != null));
		string text = GameObject.Find("Inform(Clone)").GetComponent<SimpleDialog>().message.text;
		input("click okButton");
		return text;
	}

	[Fact]
	public void PasswordSetting()
	{
		player("p4", "Riku");
		Assert.Equal(LanguageManager.getString(263), ok("scout@portal", "guess"));
		Assert.False(FlagManager.getFlag(FlagManager.FLAG_CONNECTED_PORTAL));
		Assert.False(servers.portal.joined.ContainsKey("p4"));
		input("click button_back");
		Assert.Equal("Opening", Application.loadedLevelName);

		Assert.Equal(LanguageManager.getString(262), ok("scout@portal", "wings2"));
		Assert.True(FlagManager.getFlag(FlagManager.FLAG_CONNECTED_PORTAL));
		Assert.Equal("scout@portal", servers.portal.joined["p4"]);
		Engine.Step();
		Assert.Equal("Opening", Application.loadedLevelName);
	}
}
