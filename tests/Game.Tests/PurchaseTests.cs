using System.Linq;
using UnityEngine;
using Xunit;

// The purchase window (UIPrefabs/PurchaseWindow), opened from the gold popup of the status bar in the item gacha of a
// gacha paid in gold, over the billing stand-in, which answers unpaid: the products listed, a purchase fails and adds no gold;
// only a purchase this test marks as paid reaches goldIncr.
public class PurchaseTests : ServersTest
{
	[Fact]
	public void Purchase()
	{
		player("p23", "hana");
		GoogleIAB.resetForTest();
		StreetTests.guildAccount(servers);
		StatusTests.fromShop();
		input("click itemGatya");
		input("page gatya?Royal");
		Engine.Run(2f);
		// The guild account's reply, which comes on its own thread, may show the status bar again and bring the gold popup back a
		// second later.
		Assert.True(waitFor(() => GameObject.Find("gold_popup") != null));
		input("click gold_popup");
		Engine.Step();
		Assert.Equal("金貨7枚()", GameObject.Find("PurchaseWindow(Clone)/gold_2").GetComponent<UILabel>().text);

		buy();
		Engine.Run(1f);
		Assert.Equal(0, servers.game.players["p23"].gold);

		GoogleIAB.setPurchaseForTest(PurchaseIds.GetIdentifiers().FindFromiOSId("gold_2").IdAndroid);
		buy();
		Assert.True(waitFor(() => Server.Player.myPlayer().json.gold == 7));
		Assert.Equal(7, servers.game.players["p23"].gold);
		buy();
		Engine.Run(1f);
		Assert.Equal(7, servers.game.players["p23"].gold);
	}

	static void buy()
	{
		input("click gold_2");
		input("click okButton");
		Engine.Step();
	}
}
