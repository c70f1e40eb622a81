/*
 * Drives the title scene through its name field and the dialogs it raises. It checks the refusal
 * text for bad names and the game API's player list afterwards. refused and register both type
 * into namefield and click button. A name that is taken first raises a Question dialog, which is
 * why refused takes asked. The second test registers, restarts and checks that the later launch
 * loads GuildAccount's coins from the guild API.
 */
using UnityEngine;
using Xunit;

// The title (Opening) asks a new player's name and registers it; a later launch goes through the news to Street.
public class OpeningTests : ServersTest
{
	/// <summary>
	/// Waits until the named prefab's clone exists, then returns its SimpleDialog.
	/// </summary>
	SimpleDialog dialog(string name)
	{
		Assert.True(waitFor(() => GameObject.Find(name + "(Clone)") != null));
		return GameObject.Find(name + "(Clone)").GetComponent<SimpleDialog>();
	}

	// Types the name and taps the button (and OK when the name is asked about); gives the refusal shown.
	string refused(string name, bool asked = false)
	{
		input("type namefield " + name);
		input("click button");
		if (asked) {
			dialog("Question");
			input("click okButton");
		}
		string text = dialog("Inform").message.text;
		input("click okButton");
		// Steps once so the closed dialog is gone before the next name is typed.
		Engine.Step();
		return text;
	}

	void register(string name)
	{
		input("type namefield " + name);
		input("click button");
		dialog("Question");
		input("click okButton");
		Assert.True(waitFor(() => Application.loadedLevelName == "Main_0"));
	}

	[Fact]
	public void Opening_FirstLaunch()
	{
		// A player named "Taken" gives the duplicate check something to find; Single below shows
		// no refused name was added.
		servers.game.players["p0"] = new PlayerRecord { playerid = "p0", name = "Taken" };
		title();
		string invalid = LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_INVALID_USERNAME);
		Assert.Equal(invalid, refused(""));
		// Eleven letters are refused, and "Tomo!" is refused for its mark while "Tomo5" is
		// accepted below.
		Assert.Equal(invalid, refused("Abcdefghijk"));
		Assert.Equal(invalid, refused("Tomo!"));
		Assert.Equal(LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_ALREADY_EXIST_USERNAME), refused("Taken", true));
		Assert.Single(servers.game.players);

		register("Tomo5");
		Assert.Contains(servers.game.players.Values, p => p.name == "Tomo5");
		Assert.Equal("Tomo5", Server.Player.myPlayer().name);
		Assert.True(FlagManager.getFlag(FlagManager.FLAG_DONE_FIRST_LAUNCH));
		// The guild account and its backup arrive asynchronously, so both are polled.
		Assert.True(waitFor(() => servers.guild.users.ContainsKey(GuildAccount.PlayerId) && servers.guild.users[GuildAccount.PlayerId].backup != null));
	}

	[Fact]
	public void Opening_LaterLaunch()
	{
		title();
		register("Rin");
		Engine.Reset();
		// Coins change only on the guild side between launches; the last assert shows the launch
		// reads them from there.
		servers.guild.users[GuildAccount.PlayerId].coins = 55;

		title();
		Assert.True(waitFor(() => GameObject.Find("OnLineFile") != null));
		input("click button");
		Assert.True(waitFor(() => Application.loadedLevelName == "Street"));
		// time_offset is read with 99 as its default, so a value within ±2 shows the launch stored
		// a real offset.
		Assert.InRange(SecurePrefs.GetInt("time_offset", 99), -2, 2);
		Assert.Equal(55, GuildAccount.Me.coins);
	}
}
