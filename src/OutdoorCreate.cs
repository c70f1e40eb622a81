/*
 * Room-creation form: Show stores the close and create callbacks, fills the time-limit popup and
 * the player-count popup (only 2 for TAIMAN), and sets the mode label. OnSend reads the form back,
 * turns the displayed mode label into a mode code, checks the title and guild membership, and asks
 * the network layer to create the room, running the create callback once it answers.
 */
using UnityEngine;
using System;

public class OutdoorCreate : MonoBehaviour {

	private MMORoom room;

	public Action		onClose, onCreate;

	NowLoading			loading;

	// Use this for initialization
	public void Start () {
	}

	public void Show(Action OnClose, Action OnCreate, string defaultMode) {
		onClose		= OnClose;
		onCreate	= OnCreate;

		// Items are i*5+5 as strings (5, 10, 15, ...); the default of 5 is chosen at the end of
		// Show.
		var _idx = ListX<int>.FromTo(0, 6).Map(i => (i * 5 + 5).ToString());
		transform.FindChild("selects").FindChild("3").GetComponent<UIPopupList>().items	= _idx;

		if (defaultMode == "TAIMAN") {
			transform.FindChild("selects").FindChild("2").GetComponent<UIPopupList>().items = new ListX<string>(new[] {"2"});
			transform.FindChild("selects").FindChild("2").GetComponent<UIPopupList>().value	= "2";
		}
		else {
			transform.FindChild("selects").FindChild("2").GetComponent<UIPopupList>().items = ListX<int>.FromTo(1, 5).Map(i => (i * 10).ToString());
			transform.FindChild("selects").FindChild("2").GetComponent<UIPopupList>().value	= "10";
		}

		if (defaultMode == "TAIMAN")
			transform.FindChild("selects").FindChild("1").FindChild("Label").GetComponent<UILabel>().text	= LanguageManager.getString(394);
		else if (defaultMode == "GUILD")
			transform.FindChild("selects").FindChild("1").FindChild("Label").GetComponent<UILabel>().text	= LanguageManager.getString(300);
		else
			transform.FindChild("selects").FindChild("1").FindChild("Label").GetComponent<UILabel>().text	= LanguageManager.getString(356);
		transform.FindChild("selects").FindChild("3").GetComponent<UIPopupList>().value	= "5";
	}

	public void OnBack() {
		onClose();
	}

	public void OnSend() {
		var mode = transform.FindChild("selects").FindChild("1").FindChild("Label").GetComponent<UILabel>().text;

		// int.Parse relies on the popup holding the numeric strings Show put there.
		var maxPerson = int.Parse(transform.FindChild("selects").FindChild("2").GetComponent<UIPopupList>().value);
		var limitMin = int.Parse(transform.FindChild("selects").FindChild("3").GetComponent<UIPopupList>().value);

		var title = transform.FindChild("name").GetComponent<UIInput>().value;
		
		// The mode is read back from the label text, so any text other than strings 356 or 394
		// counts as GUILD.
		if (mode == LanguageManager.getString(356)) mode		= "BATTLE";
		else if (mode == LanguageManager.getString(394)) mode = "TAIMAN";
		else mode						= "GUILD";

		// An empty title, or a GUILD room for a player with no guild, stops here with a dialog and
		// sends nothing.
		if (title == string.Empty || title == null) {
			SimpleDialog.showDialog(SimpleDialog.DialogType.Inform, LanguageManager.getString(314));
			return;
		}

		if (mode == "GUILD" && GuildAccount.Me.guild == null) {
			SimpleDialog.showDialog(SimpleDialog.DialogType.Inform, LanguageManager.getString(315));
			return;
		}

		// Half-width spaces in the title are swapped for full-width U+3000 spaces.
		title	= title.Replace(" ", "　");

		loading	= NowLoading.show(Resources.Load("NowLoading") as GameObject);

		// The limit goes out in seconds, so the default 5 minutes sends 300; the loading overlay
		// stays until this callback ends it.
		MMONetwork.ReqCreateRoom(mode, maxPerson, limitMin * 60, title, () => {
			loading.end();
			onCreate();
		});
	}
}
