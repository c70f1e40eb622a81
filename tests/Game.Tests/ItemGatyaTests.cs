using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// The item gacha (Scenes/ItemGatya), opened from Status's gacha page by its message "gatya?<id>", with the gacha API of
// the servers stand-in: the gacha's price and logo, a draw refused for too few coins, and a draw that takes them and shows the
// item drawn; its status bar leads to Status and back, and its exit to Status.
public class ItemGatyaTests : ServersTest
{
	[Fact]
	public void ItemGatya()
	{
		player("p13", "hana");
		StreetTests.guildAccount(servers);
		StatusTests.fromShop();
		input("click itemGatya");
		input("page gatya?Medieval");
		Assert.Equal("ItemGatya", Application.loadedLevelName);
		GatyaUIManager ui = GameObject.Find("UIManager").GetComponent<GatyaUIManager>();
		GatyaApi.Gatya medieval = servers.gatya.gatyas["Medieval"];

		Assert.True(waitFor(() => !string.IsNullOrEmpty(ui.coinGoldLabel.text)));
		Assert.Equal(LanguageManager.getString(341) + " " + LanguageManager.getString(202) + medieval.coin + "枚", ui.coinGoldLabel.text);
		Texture2D logo = (Texture2D)GameObject.Find("logo").GetComponent<UITexture>().mainTexture;
		Assert.Equal(medieval.logo, Encoding.UTF8.GetString(logo.EncodeToPNG()));

		input("click gatyaButton");
		Assert.True(waitFor(() => Object.FindObjectsOfType<SimpleDialog>().Length == 1));
		Assert.Equal(LanguageManager.getString(339), Object.FindObjectOfType<SimpleDialog>().message.text);
		input("click okButton");

		GuildUser account = servers.guild.user("p13");
		account.coins = medieval.coin + 500;
		input("click gatyaButton");
		Assert.True(waitFor(() => account.itemAll.Count == 1 && !string.IsNullOrEmpty(ui.itemNameLabel.text)));
		Assert.Equal(500, account.coins);
		string drawn = account.itemAll[0];
		Assert.Equal(drawn, GameObject.Find("ItemContainer").transform.GetChild(0).name);
		Assert.Equal(System.IO.File.ReadAllLines("Resources/asset_data.txt").First(l => l.StartsWith(drawn + ",")).Split(',')[4], ui.itemNameLabel.text);
		Engine.Run(30f);
		Assert.True(GameObject.Find("ItemContainer").transform.GetChild(0).gameObject.activeSelf);
		Assert.Equal("500", GameObject.Find("StatusPrehab/MoneyLabel").GetComponent<UILabel>().text);

		input("click status_btn");
		Assert.Equal("Status", Application.loadedLevelName);
		Engine.Step();
		input("click UI Root/exit");
		Assert.True(waitFor(() => Application.loadedLevelName == "ItemGatya"));
		Engine.Run(1f);
		input("click exit");
		Assert.True(waitFor(() => Application.loadedLevelName == "Status"));
		Engine.Step();
		input("click UI Root/exit");
		Assert.True(waitFor(() => Application.loadedLevelName == "Shop"));
	}
}
