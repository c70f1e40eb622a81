using System.Linq;
using UnityEngine;
using Xunit;

// Job 14: the Hotel scene under HotelManager (Scenes/Hotel with the gacha's parts from Scenes/GatyaParts): the tray's draw
// takes its coins from the guild account and activates the character drawn, whose name the result shows after the tap.
public class HotelTests : ServersTest
{
	// HotelManager's price of a draw.
	const int FEE = 10000;

	[Fact]
	public void Hotel()
	{
		player("p14", "hana");
		GuildUser account = servers.guild.user("p14");
		account.coins = FEE + 300;
		SecurePrefs.SetString(GuildAccount.KEY_ACCOUNT_OBJ, "{\"id\":\"p14\",\"coins\":0,\"itemEquipped\":[],\"itemAll\":[]}");
		Engine.RegisterScene("Hotel", _ => {
			Object.Instantiate(Resources.Load("Scenes/Hotel"));
			GameObject.Find("Main Camera").tag = "MainCamera";
			Transform parts = ((GameObject)Resources.Load("Scenes/GatyaParts")).transform;
			parts.Find("analyzer").GetComponent<StatusAnalyzer>().paramPrehab = (GameObject)Resources.Load("Scenes/ParamLabel");
			HotelManager hotel = GameObject.Find("HotelManager").GetComponent<HotelManager>();
			hotel.exitPrehab = parts.Find("exit").gameObject;
			hotel.statusPrehab = parts.Find("status").gameObject;
			hotel.wallPopupPrehab = parts.Find("wallPopup").gameObject;
			hotel.statusAnalyzerPrehab = parts.Find("analyzer").gameObject;
			hotel.upperPrehab = parts.Find("upper").gameObject;
			hotel.trayPrehab = parts.Find("tray").gameObject;
			hotel.gatyaSoundPrehab = parts.Find("sound").gameObject;
			hotel.informDialogPrehab = (GameObject)Resources.Load("SimpleDialog/Inform");
		});
		Application.LoadLevel("Hotel");
		Assert.True(waitFor(() => GuildAccount.Me.coins == FEE + 300));
		int[] before = (int[])servers.game.players["p14"].characters.Clone();

		Object.FindObjectOfType<trayManager>().SendMessage("onClick");
		Assert.True(waitFor(() => account.coins == 300));
		int drawn = Enumerable.Range(0, before.Length).Single(i => servers.game.players["p14"].characters[i] != before[i]);
		Assert.Equal(before[drawn] + 1, servers.game.players["p14"].characters[drawn]);
		Assert.Equal(before[drawn] + 1, Server.Player.myPlayer().json.characters[drawn]);

		Object.FindObjectOfType<WallPopupManager>().SendMessage("onClick");
		Engine.Run(5f);
		Assert.Equal(((CharacterParams)CharacterParams.allData()[drawn]).name, GameObject.Find("u_name").GetComponent<UILabel>().text);
	}
}
