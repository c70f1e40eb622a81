using System.Linq;
using UnityEngine;
using Xunit;

// Status (Scenes/Status) from the Shop's status bar: choosing a VMG saves the choice and shows its name and the
// changed parameters, each under its own name; polishing a character with the materials it needs sends activateChara and
// spends them; an accessory chosen in the item selecter is posted to the guild API as worn; the exit goes back to the Shop.
public class StatusTests : ServersTest
{
	[Fact]
	public void Status()
	{
		player("p12", "hana");
		servers.game.players["p12"].vmgs[1] = 1;
		servers.guild.user("p12").itemAll.Add("cap_red");
		StreetTests.guildAccount(servers);
		fromShop();
		Assert.True(waitFor(() => Server.Player.myPlayer().json.vmgs[1] == 1));

		input("click vmg");
		input("click Items/1");
		Engine.Step();
		Assert.Equal(1, SecurePrefs.GetInt("VMG_ID", 0));
		Assert.Equal("WM8", GameObject.Find("vmg/name").GetComponent<UILabel>().text);
		float[] now = PlayerParameters.myParam().toArray();
		string[] shown = Enumerable.Range(0, now.Length).Select(i => GameObject.Find("p_r_" + i).GetComponent<UILabel>().text).ToArray();
		Assert.All(Enumerable.Range(0, now.Length), i => Assert.StartsWith(((int)now[i]).ToString(), shown[i]));
		Assert.Contains(shown, s => s.Contains("▲") || s.Contains("▼"));
		Assert.Equal("体力", GameObject.Find("p_l_" + System.Array.IndexOf(new ParameterFields { life = 1 }.toArray(), 1f)).GetComponent<UILabel>().text);
		Assert.Equal("歩行速度", GameObject.Find("p_l_" + System.Array.IndexOf(new ParameterFields { walkSpeed = 1 }.toArray(), 1f)).GetComponent<UILabel>().text);

		input("click right_tray/back");
		ShopTests.materials(3, 2);
		input("click character");
		Engine.Step();
		input("click Items/0/item_bottom");
		input("click ItemDialogPrehab(Clone)/button");
		input("click okButton");
		Assert.True(waitFor(() => servers.game.players["p12"].characters[0] == 2 && Server.Player.myPlayer().json.characters[0] == 2));
		Assert.Equal(0, Server.Player.myPlayer().items[7]);
		Assert.Equal(0, Server.Player.myPlayer().items[8]);
		input("click okButton");
		// The tray closed on its second page keeps the character chosen on the first.
		input("click nextButton");
		input("click right_tray/back");
		Assert.Equal(0, SecurePrefs.GetInt("CHARA_ID", 0));

		input("click accessory");
		Assert.True(waitFor(() => !string.IsNullOrEmpty(GameObject.Find("item_0/Label")?.GetComponent<UILabel>().text)));
		input("click item_0");
		Engine.Step();
		Assert.Equal("Red Cap", GameObject.Find("item_0/Label").GetComponent<UILabel>().text);
		input("click item_0");
		Assert.True(waitFor(() => servers.guild.user("p12").itemEquipped.SequenceEqual(new[] { "cap_red" })));

		input("click UI Root/exit");
		Assert.True(waitFor(() => Application.loadedLevelName == "Shop"));
	}

	// From Street through the VMG shop's door and the Shop's status bar into Status.
	internal static void fromShop()
	{
		Application.LoadLevel("Street");
		ShopTests.throughDoor("Door_VMGShop", "Shop");
		Engine.Run(2f);
		input("click status_btn");
		Assert.True(waitFor(() => Application.loadedLevelName == "Status"));
		Engine.Run(1f);
	}
}
