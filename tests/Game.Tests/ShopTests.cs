using System.Linq;
using UnityEngine;
using Xunit;

// Job 11: the Shop scene (Scenes/Shop) in VMG mode: the list of VMGs, the materials an upgrade needs, a purchase refused
// without them and one made with them (activateWeapon; the materials spent on the saved player); in blade mode 20 blades.
public class ShopTests : ServersTest
{
	[Fact]
	public void Shop()
	{
		ShopManager shop = openShop(ShopManager.SHOP_MODE_VMG);
		Assert.Equal(VMGParams.allData().Count, shop.LeftMenuObjects.Count);
		Assert.Equal("A-12", Player.findObject(GameObject.Find("0").transform, "MenuLabel").GetComponent<UILabel>().text);

		upgrade(shop);
		Assert.Equal("16", GameObject.Find("i_num_7").GetComponent<UILabel>().text);
		Assert.Equal("14", GameObject.Find("i_num_8").GetComponent<UILabel>().text);
		ok();
		Engine.Run(1f);
		Assert.Null(GameObject.Find("ItemDialogPrehab(Clone)"));
		Assert.Empty(Object.FindObjectsOfType<SimpleDialog>());
		Assert.Equal(1, servers.game.players["p11"].vmgs[0]);

		Server.Player me = Server.Player.myPlayer();
		me.items[7] = 20;
		me.items[8] = 14;
		me.saveAsMe();
		upgrade(shop);
		ok();
		Object.FindObjectsOfType<SimpleDialog>().Single().okButton.OnClick();
		Assert.True(waitFor(() => Server.Player.myPlayer().json.vmgs[0] == 2));
		Assert.Equal(2, servers.game.players["p11"].vmgs[0]);
		Assert.Equal(4, Server.Player.myPlayer().items[7]);
		Assert.Equal(0, Server.Player.myPlayer().items[8]);
	}

	// In blade mode a purchase adds 20 blades to the saved player and spends the materials, without the game API.
	[Fact]
	public void ShopBlade()
	{
		ShopManager shop = openShop(ShopManager.SHOP_MODE_BLADE);
		Assert.Equal("x20", Player.findObject(GameObject.Find("0").transform, "BladeAmount").GetComponent<UILabel>().text);
		Server.Player me = Server.Player.myPlayer();
		me.items[7] = 1;
		me.items[8] = 3;
		me.saveAsMe();

		upgrade(shop);
		ok();
		Object.FindObjectsOfType<SimpleDialog>().Single().okButton.OnClick();
		Engine.Step();
		Assert.Equal(40, Server.Player.myPlayer().blades[0]);
		Assert.Equal(0, Server.Player.myPlayer().items[7]);
		Assert.Equal(2, Server.Player.myPlayer().items[8]);
		Assert.Equal("x40", Player.findObject(GameObject.Find("0").transform, "BladeAmount").GetComponent<UILabel>().text);
	}

	// The player p11 in the Shop scene of that mode, with the prefabs its manager and item dialog use.
	ShopManager openShop(int mode)
	{
		player("p11", "hana");
		SecurePrefs.SetString(GuildAccount.KEY_ACCOUNT_OBJ, "{\"id\":\"p11\",\"itemEquipped\":[],\"itemAll\":[]}");
		ShopManager.shopMode = mode;
		Object.Instantiate(Resources.Load("Scenes/Shop"));
		ShopManager shop = GameObject.Find("ShopManager").GetComponent<ShopManager>();
		shop.LeftMenuPrehab = scene("ShopMenu");
		shop.paramPrehab = scene("ParamLabel");
		shop.itemPrehab = scene("ItemDialogPrehab");
		shop.dialogPrehabSimple = (GameObject)Resources.Load("SimpleDialog/Inform");
		itemDialog items = shop.itemPrehab.GetComponent<itemDialog>();
		items.itemPrehab = scene("ItemTile");
		items.numberPrehab = scene("ItemNumber");
		items.askDialogPrehab = (GameObject)Resources.Load("SimpleDialog/Question");
		Engine.Run(3f);
		return shop;
	}

	static GameObject scene(string name)
	{
		return (GameObject)Resources.Load("Scenes/" + name);
	}

	// The OK button of the item dialog shown.
	static void ok()
	{
		Player.findObject(GameObject.Find("ItemDialogPrehab(Clone)").transform, "button").GetComponent<UIButton>().OnClick();
	}

	static void upgrade(ShopManager shop)
	{
		GameObject.Find("0").SendMessage("OnMenuLeft");
		Engine.Run(1f);
		shop.SendMessage("onClickBuy");
		Engine.Step();
	}
}
