using UnityEngine;
using Xunit;

// Job 4: the password setting joins the player to a portal account through user/appauth.
public class PasswordSettingTests : ServersTest
{
	PasswordSettingManager manager;

	void scene()
	{
		manager = new GameObject("PasswordSettingManager").AddComponent<PasswordSettingManager>();
		manager.idField = field("id");
		manager.passField = field("pass");
		manager.button_ok = new GameObject("button_ok");
		manager.button_ok.AddComponent<BoxCollider>();
		manager.button_ok.AddComponent<UIPlaySound>();
		manager.button_goweb = new GameObject("button_goweb");
		manager.button_goweb.AddComponent<UISprite>();
		manager.dialogPrehab = (GameObject)Resources.Load("SimpleDialog/Inform");
		Engine.Step();
	}

	UIInput field(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<BoxCollider>();
		return go.AddComponent<UIInput>();
	}

	SimpleDialog ok(string id, string pass)
	{
		manager.idField.value = id;
		manager.passField.value = pass;
		manager.onClickOk();
		Assert.True(waitFor(() => GameObject.Find("Inform(Clone)") != null));
		return GameObject.Find("Inform(Clone)").GetComponent<SimpleDialog>();
	}

	[Fact]
	public void PasswordSetting()
	{
		player("p4", "yui");
		servers.portal.accounts["yui@portal"] = "secret";
		scene();
		SimpleDialog dialog = ok("yui@portal", "secret");
		Assert.Equal(LanguageManager.getString(262), dialog.message.text);
		Assert.True(FlagManager.getFlag(FlagManager.FLAG_CONNECTED_PORTAL));
		Assert.Equal("yui@portal", servers.portal.joined["p4"]);
		Engine.RegisterScene("Opening", level => { });
		dialog.okButton.OnClick();
		Engine.Step();
		Assert.Equal("Opening", Application.loadedLevelName);
	}

	[Fact]
	public void WrongOrEmptyPassword_IsRefused()
	{
		player("p4", "yui");
		servers.portal.accounts["yui@portal"] = "secret";
		scene();
		Assert.Equal(LanguageManager.getString(263), ok("yui@portal", "guess").message.text);
		GameObject.Find("Inform(Clone)").GetComponent<SimpleDialog>().okButton.OnClick();
		Engine.Step();
		Assert.Equal(LanguageManager.getString(263), ok("", "").message.text);
		Assert.False(FlagManager.getFlag(FlagManager.FLAG_CONNECTED_PORTAL));
		Assert.False(servers.portal.joined.ContainsKey("p4"));
	}
}
