using UnityEngine;
using Xunit;

// Job 1: the title (Opening) asks a new player's name and registers it; a known player goes on to Street.
public class OpeningTests : ServersTest
{
	OpeningManager manager;

	void scene()
	{
		FlagManager.setFlag(FlagManager.FLAG_LANGUAGE_SELECTED, true);
		Engine.RegisterScene("Opening", _ => {
			GameObject scene = (GameObject)Object.Instantiate(((GameObject)Resources.Load("Scenes/Opening")).transform.Find("scene").gameObject);
			manager = scene.GetComponentInChildren<OpeningManager>();
			manager.dialogPrehab = (GameObject)Resources.Load("SimpleDialog/Inform");
			manager.dialogAskPrehab = (GameObject)Resources.Load("SimpleDialog/Question");
		});
		Engine.RegisterScene("Main_", _ => { });
		Engine.RegisterScene("Street", _ => { });
		Application.LoadLevel("Opening");
		Engine.Step();
		manager.SendMessage("OnClickStart");
		Assert.False(GameObject.Find("namePrehab(Clone)") || GameObject.Find("newsPrehab(Clone)"));
		Engine.Run(GameObject.Find("movie").GetComponent<opmovie>().length + 0.1f);
		manager.SendMessage("OnClickStart");
	}

	SimpleDialog dialog(string name)
	{
		Assert.True(waitFor(() => GameObject.Find(name + "(Clone)") != null));
		return GameObject.Find(name + "(Clone)").GetComponent<SimpleDialog>();
	}

	// Enters the name and presses the button (and OK when the name is asked about); gives the refusal shown.
	string refused(string name, bool asked = false)
	{
		GameObject.Find("namefield").GetComponent<UIInput>().value = name;
		GameObject.Find("button").GetComponent<UIButton>().OnClick();
		if (asked) dialog("Question").okButton.OnClick();
		SimpleDialog d = dialog("Inform");
		string text = d.message.text;
		d.okButton.OnClick();
		Engine.Step();
		return text;
	}

	[Fact]
	public void Opening_FirstLaunch()
	{
		servers.game.players["p0"] = new PlayerRecord { playerid = "p0", name = "Taken" };
		scene();
		string invalid = LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_INVALID_USERNAME);
		Assert.Equal(invalid, refused(""));
		Assert.Equal(invalid, refused("Abcdefghijk"));
		Assert.Equal(invalid, refused("Eren!"));
		Assert.Equal(LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_ALREADY_EXIST_USERNAME), refused("Taken", true));
		Assert.Single(servers.game.players);

		GameObject.Find("namefield").GetComponent<UIInput>().value = "Eren10";
		GameObject.Find("button").GetComponent<UIButton>().OnClick();
		dialog("Question").okButton.OnClick();
		Assert.True(waitFor(() => Application.loadedLevelName == "Main_0"));
		Assert.Contains(servers.game.players.Values, p => p.name == "Eren10");
		Assert.Equal("Eren10", Server.Player.myPlayer().name);
		Assert.True(FlagManager.getFlag(FlagManager.FLAG_DONE_FIRST_LAUNCH));
	}

	[Fact]
	public void Opening_LaterLaunch()
	{
		player("p1", "Mikasa");
		FlagManager.setFlag(FlagManager.FLAG_DONE_FIRST_LAUNCH, true);
		scene();
		servers.guild.users["p1"].coins = 55;
		Assert.True(waitFor(() => GameObject.Find("OnLineFile") != null));
		GameObject.Find("newsPrehab(Clone)").transform.Find("button").GetComponent<UIButton>().OnClick();
		Assert.True(waitFor(() => Application.loadedLevelName == "Street"));
		Assert.InRange(SecurePrefs.GetInt("time_offset", 99), -2, 2);
		Assert.Equal(55, GuildAccount.Me.coins);
	}
}
