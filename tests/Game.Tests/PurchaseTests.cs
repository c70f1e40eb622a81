using System.Linq;
using UnityEngine;
using Xunit;

// Job 23: the purchase window over the billing stand-in, which answers unpaid; only a purchase this test marks as paid
// reaches goldIncr.
public class PurchaseTests : ServersTest
{
	[Fact]
	public void Purchase()
	{
		player("p23", "hana");
		GoogleIAB.resetForTest();
		GameObject prefab = (GameObject)Resources.Load("Scenes/PurchaseWindow");
		PurchaseWindow window = prefab.GetComponent<PurchaseWindow>();
		window.Labels = Enumerable.Range(0, 6).Select(i => prefab.transform.GetChild(i).gameObject).ToArray();
		window.DialogTwinPrehab = (GameObject)Resources.Load("SimpleDialog/Question");
		window.DialogSimplePrehab = (GameObject)Resources.Load("SimpleDialog/Inform");
		window.notificationPrehab = (GameObject)Resources.Load("ScreenUtil/NotificationDialog");

		PurchaseWindow shown = PurchaseWindow.Show(prefab).GetComponent<PurchaseWindow>();
		Engine.Step();
		Assert.Equal("金貨7枚()", shown.Labels[1].GetComponent<UILabel>().text);

		buy(shown, 2);
		Engine.Run(1f);
		Assert.Equal(0, servers.game.players["p23"].gold);

		GoogleIAB.setPurchaseForTest("jp.melvolor.gold_2");
		buy(shown, 2);
		Assert.True(waitFor(() => Server.Player.myPlayer().json.gold == 7));
		Assert.Equal(7, servers.game.players["p23"].gold);
		buy(shown, 2);
		Engine.Run(1f);
		Assert.Equal(7, servers.game.players["p23"].gold);
	}

	static void buy(PurchaseWindow window, int pack)
	{
		window.SendMessage("OnClick" + pack);
		Object.FindObjectsOfType<SimpleDialog>().Single().okButton.OnClick();
		Engine.Step();
	}
}
