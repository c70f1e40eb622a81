using System.Linq;
using UnityEngine;
using Xunit;

// Job 12: the Status scene (Scenes/Status): choosing a VMG saves the choice and shows its name and the changed
// parameters; polishing a character with the materials it needs sends activateChara and spends them; an item chosen in
// the item selecter is posted to the guild API as worn.
public class StatusTests : ServersTest
{
	[Fact]
	public void Status()
	{
		player("p12", "hana");
		SecurePrefs.SetString(GuildAccount.KEY_ACCOUNT_OBJ, "{\"id\":\"p12\",\"itemEquipped\":[],\"itemAll\":[\"cap_red\"]}");
		servers.guild.user("p12").itemAll.Add("cap_red");
		servers.game.players["p12"].vmgs[1] = 1;
		Object.Instantiate(Resources.Load("Scenes/Status"));
		GameObject.Find("Main Camera").tag = "MainCamera";
		GameObject.Find("StatusAnalyzer").GetComponent<StatusAnalyzer>().paramPrehab = scene("ParamLabel");
		StatusManager status = GameObject.Find("StatusManager").GetComponent<StatusManager>();
		status.btnPrehab = scene("StatusButton");
		status.itemDialogPrehab = scene("ItemDialogPrehab");
		status.imformDialogPrehab = (GameObject)Resources.Load("SimpleDialog/Inform");
		itemDialog items = status.itemDialogPrehab.GetComponent<itemDialog>();
		items.itemPrehab = scene("ItemTile");
		items.numberPrehab = scene("ItemNumber");
		items.askDialogPrehab = (GameObject)Resources.Load("SimpleDialog/Question");
		Assert.True(waitFor(() => Server.Player.myPlayer().json.vmgs[1] == 1));
		Engine.Run(1f);

		status.SendMessage("onClickVmg");
		button("1").SendMessage("onPushedBtn");
		Engine.Step();
		Assert.Equal(1, SecurePrefs.GetInt("VMG_ID", 0));
		Assert.Equal("WM8", Player.findObject(GameObject.Find("vmg").transform, "name").GetComponent<UILabel>().text);
		float[] now = PlayerParameters.myParam().toArray();
		string[] shown = Enumerable.Range(0, now.Length).Select(i => GameObject.Find("p_r_" + i).GetComponent<UILabel>().text).ToArray();
		Assert.All(Enumerable.Range(0, now.Length), i => Assert.StartsWith(((int)now[i]).ToString(), shown[i]));
		Assert.Contains(shown, s => s.Contains("▲") || s.Contains("▼"));

		status.SendMessage("onRightBack");
		Server.Player me = Server.Player.myPlayer();
		me.items[7] = 3;
		me.items[8] = 2;
		me.saveAsMe();
		status.SendMessage("onClickCharacter");
		Engine.Step();
		Player.findObject(button("0").transform, "item_bottom").GetComponent<UIButton>().OnClick();
		Player.findObject(GameObject.Find("ItemDialogPrehab(Clone)").transform, "button").GetComponent<UIButton>().OnClick();
		Object.FindObjectsOfType<SimpleDialog>().Single().okButton.OnClick();
		Assert.True(waitFor(() => servers.game.players["p12"].characters[0] == 2));
		Assert.True(waitFor(() => Server.Player.myPlayer().json.characters[0] == 2));
		Assert.Equal(0, Server.Player.myPlayer().items[7]);
		Assert.Equal(0, Server.Player.myPlayer().items[8]);

		status.SendMessage("onClickAccessory");
		Engine.Step();
		GameObject.Find("item_0").SendMessage("OnClick");
		Engine.Step();
		Assert.Equal("Red Cap", Player.findObject(GameObject.Find("item_0").transform, "Label").GetComponent<UILabel>().text);
		GameObject.Find("item_0").SendMessage("OnClick");
		Assert.True(waitFor(() => servers.guild.user("p12").itemEquipped.SequenceEqual(new[] { "cap_red" })));
	}

	static GameObject scene(string name)
	{
		return (GameObject)Resources.Load("Scenes/" + name);
	}

	// The right tray's button of a slot.
	static GameObject button(string slot)
	{
		return Player.findObject(GameObject.Find("Items").transform, slot);
	}
}
