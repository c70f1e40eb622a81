using System.Linq;
using UnityEngine;
using Xunit;

// The Hotel (Scenes/Hotel, the gacha's parts in Gatya/) by Street's door: the tray's draw takes its coins from the
// guild account and activates the character drawn, whose name the result shows after the wall popup's tap; too few coins
// says so. The equipment gacha by Street's door (Street's gatyaManagerPrehab) draws a character, a VMG or blades the same way.
public class HotelTests : ServersTest
{
	// HotelManager's price of a draw.
	const int FEE = 10000;

	[Fact]
	public void Hotel()
	{
		GuildUser account = throughDoor("Door_Hotel", "Hotel", 300);
		input("click purchase");
		Assert.True(waitFor(() => Object.FindObjectsOfType<SimpleDialog>().Length == 1));
		Assert.Equal(LanguageManager.getString(206), Object.FindObjectOfType<SimpleDialog>().message.text);
		input("click okButton");
		input("click exit(Clone)");

		account.coins = FEE + 300;
		enter("Door_Hotel", "Hotel", FEE + 300);
		int[] before = (int[])servers.game.players["p14"].characters.Clone();
		input("click purchase");
		Assert.True(waitFor(() => account.coins == 300));
		int drawn = Enumerable.Range(0, before.Length).Single(i => servers.game.players["p14"].characters[i] != before[i]);
		Assert.Equal(before[drawn] + 1, servers.game.players["p14"].characters[drawn]);
		Assert.Equal(before[drawn] + 1, Server.Player.myPlayer().json.characters[drawn]);

		Engine.Run(3f);
		input("click wallPopup(Clone)");
		Engine.Run(5f);
		Assert.Equal(((CharacterParams)CharacterParams.allData()[drawn]).name, GameObject.Find("u_name").GetComponent<UILabel>().text);
	}

	// A character whose skill is at its highest is not activated and the draw keeps its coins; the result says so.
	[Fact]
	public void HotelDrawOfACharacterAtMaxSkill_KeepsTheCoins()
	{
		GuildUser account = throughDoor("Door_Hotel", "Hotel", FEE + 300, p => p.characters[0] = p.characters[1] = p.characters[2] = 3);
		input("click purchase");
		Engine.Run(3f);
		input("click wallPopup(Clone)");
		Engine.Run(5f);
		Assert.Equal(LanguageManager.getString(0), Object.FindObjectOfType<SimpleDialog>().message.text);
		Assert.Equal(FEE + 300, account.coins);
		Assert.Equal(new[] { 3, 3, 3 }, servers.game.players["p14"].characters.Take(3));
	}

	[Fact]
	public void EquipmentGatya()
	{
		GuildUser account = throughDoor("Door_Equip", "Street", FEE + 300);
		PlayerRecord before = servers.game.players["p14"];
		int[] characters = (int[])before.characters.Clone(), vmgs = (int[])before.vmgs.Clone(), blades = Server.Player.myPlayer().blades;

		input("click purchase");
		Assert.True(waitFor(() => account.coins == 300));
		Engine.Run(3f);
		input("click wallPopup(Clone)");
		Engine.Run(8f);
		BasicParameter[] drawn = Enumerable.Range(0, characters.Length).Where(i => before.characters[i] != characters[i]).Select(i => (BasicParameter)CharacterParams.allData()[i])
			.Concat(Enumerable.Range(0, vmgs.Length).Where(i => before.vmgs[i] != vmgs[i]).Select(i => (BasicParameter)VMGParams.allData()[i]))
			.Concat(Enumerable.Range(0, blades.Length).Where(i => Server.Player.myPlayer().blades[i] != blades[i]).Select(i => (BasicParameter)BladeParams.allData()[i])).ToArray();
		Assert.Single(drawn);
		Assert.Equal(drawn[0].name, GameObject.Find("u_name").GetComponent<UILabel>().text);
	}

	// The player p14 with coins on the guild account (and the servers' record as changed), in Street and through the door: the
	// scene it leads to, once its account has been refreshed.
	GuildUser throughDoor(string door, string scene, int coins, System.Action<PlayerRecord> record = null)
	{
		player("p14", "hana");
		record?.Invoke(servers.game.players["p14"]);
		StreetTests.guildAccount(servers);
		GuildUser account = servers.guild.user("p14");
		account.coins = coins;
		Application.LoadLevel("Street");
		enter(door, scene, coins);
		return account;
	}

	static void enter(string door, string scene, int coins)
	{
		ShopTests.throughDoor(door, scene);
		Assert.True(waitFor(() => GuildAccount.Me.coins == coins));
	}
}
