using System.Linq;
using UnityEngine;
using Xunit;

// The Shop (Scenes/Shop) by Street's VMG door: the list of VMGs, the coins, the materials an upgrade needs, a purchase
// refused without them and one made with them (activateWeapon; the materials spent on the saved player); by the blade door,
// 20 blades bought.
public class ShopTests : ServersTest
{
	[Fact]
	public void Shop()
	{
		shop("Door_VMGShop", 1200);
		Assert.Equal(VMGParams.allData().Count, ShopManager.manager.LeftMenuObjects.Count);
		Assert.Equal("A-12", Player.findObject(GameObject.Find("0").transform, "MenuLabel").GetComponent<UILabel>().text);
		Assert.Equal("1200", GameObject.Find("money").GetComponent<UILabel>().text);

		buy();
		Assert.Equal("16", GameObject.Find("i_num_7").GetComponent<UILabel>().text);
		Assert.Equal("14", GameObject.Find("i_num_8").GetComponent<UILabel>().text);
		Assert.Equal(LanguageManager.getString(162), GameObject.Find("i_texts").GetComponent<UILabel>().text);
		input("click ItemDialogPrehab(Clone)/button");
		Engine.Run(1f);
		Assert.Null(GameObject.Find("ItemDialogPrehab(Clone)"));
		Assert.Empty(Object.FindObjectsOfType<SimpleDialog>());
		Assert.Equal(1, servers.game.players["p11"].vmgs[0]);

		materials(20, 14);
		buy();
		input("click ItemDialogPrehab(Clone)/button");
		input("click okButton");
		Assert.True(waitFor(() => Server.Player.myPlayer().json.vmgs[0] == 2 && Object.FindObjectsOfType<SimpleDialog>().Length == 1));
		Assert.Equal(2, servers.game.players["p11"].vmgs[0]);
		Assert.Equal(4, Server.Player.myPlayer().items[7]);
		Assert.Equal(0, Server.Player.myPlayer().items[8]);
		Assert.Equal(LanguageManager.getString(176) + "(1>>2)", Object.FindObjectOfType<SimpleDialog>().message.text);
	}

	// By the blade door a purchase adds 20 blades to the saved player and the list, and spends the materials, without the game API.
	[Fact]
	public void ShopBlade()
	{
		shop("Door_BladeShop", 0);
		Assert.Equal("x20", Player.findObject(GameObject.Find("0").transform, "BladeAmount").GetComponent<UILabel>().text);
		materials(1, 3);

		buy();
		input("click ItemDialogPrehab(Clone)/button");
		input("click okButton");
		Engine.Step();
		Assert.Equal(40, Server.Player.myPlayer().blades[0]);
		Assert.Equal(0, Server.Player.myPlayer().items[7]);
		Assert.Equal(2, Server.Player.myPlayer().items[8]);
		Assert.Equal("x40", Player.findObject(GameObject.Find("0").transform, "BladeAmount").GetComponent<UILabel>().text);
	}

	// The player p11, with coins on the guild account, in Street and through the door into the Shop once its list is shown.
	void shop(string door, int coins)
	{
		player("p11", "hana");
		servers.guild.user("p11").coins = coins;
		StreetTests.guildAccount(servers);
		Application.LoadLevel("Street");
		throughDoor(door, "Shop");
		Engine.Run(2f);
	}

	// From Street through the door into the scene it leads to, once the scene's requests have been answered.
	internal static void throughDoor(string door, string scene)
	{
		Assert.True(waitFor(() => Application.loadedLevelName == "Street"));
		Engine.Step();
		StreetTests.enter(StreetManager.manager, door);
		Assert.True(waitFor(() => Application.loadedLevelName == scene && Object.FindObjectsOfType<Loading>().Length == 0));
		Engine.Run(1f);
	}

	// The materials 7 and 8 that the missions played have left on the saved player (RankingManager adds them).
	internal static void materials(int seven, int eight)
	{
		Server.Player me = Server.Player.myPlayer();
		me.items[7] = seven;
		me.items[8] = eight;
		me.saveAsMe();
	}

	// The first line of the list chosen and its purchase asked for: the item dialog of the materials it needs.
	static void buy()
	{
		input("click 0");
		Engine.Run(1f);
		input("click Buy");
		Engine.Step();
	}
}
