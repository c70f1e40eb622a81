using System.Linq;
using UnityEngine;
using Xunit;

// Job 14: the Hotel scene under HotelManager (Scenes/Hotel with the gacha's parts from Scenes/GatyaParts): the tray's draw
// takes its coins from the guild account and activates the character drawn, whose name the result shows after the tap;
// the equipment gacha in Street (Scenes/WeaponGatya) takes its coins and activates what it draws.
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
		loadHotel();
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

	// A character whose skill is at its highest is not activated and the draw keeps its coins; the result says so.
	[Fact]
	public void HotelDrawOfACharacterAtMaxSkill_KeepsTheCoins()
	{
		player("p14", "hana");
		GuildUser account = servers.guild.user("p14");
		account.coins = FEE + 300;
		SecurePrefs.SetString(GuildAccount.KEY_ACCOUNT_OBJ, "{\"id\":\"p14\",\"coins\":0,\"itemEquipped\":[],\"itemAll\":[]}");
		int[] characters = servers.game.players["p14"].characters;
		characters[0] = characters[1] = characters[2] = 3;
		loadHotel();

		Object.FindObjectOfType<trayManager>().SendMessage("onClick");
		Object.FindObjectOfType<WallPopupManager>().SendMessage("onClick");
		Engine.Run(5f);
		Assert.Equal(LanguageManager.getString(0), Object.FindObjectOfType<SimpleDialog>().message.text);
		Assert.Equal(FEE + 300, account.coins);
		Assert.Equal(new[] { 3, 3, 3 }, servers.game.players["p14"].characters.Take(3));
	}

	[Fact]
	public void EquipmentGatya()
	{
		Server.Player me = player("p14", "hana");
		GuildUser account = servers.guild.user("p14");
		account.coins = FEE + 300;
		SecurePrefs.SetString(GuildAccount.KEY_ACCOUNT_OBJ, "{\"id\":\"p14\",\"coins\":0,\"itemEquipped\":[],\"itemAll\":[]}");
		Object.DestroyImmediate(GameObject.Find("UI Root"));
		Object.Instantiate(Resources.Load("Scenes/WeaponGatya"));
		GameObject camera = GameObject.Find("Main Camera");
		camera.tag = "MainCamera";
		GatyaCameraManager cameraManager = camera.GetComponent<GatyaCameraManager>();
		cameraManager.shots = new[] { GameObject.Find("shot_0").transform, GameObject.Find("shot_1").transform };
		WeaponGatyaManager gatya = new GameObject("WeaponGatyaManager").AddComponent<WeaponGatyaManager>();
		setParts(gatya);
		gatya.SetCameraManager(cameraManager);
		// The account and then the player refreshed as the gacha starts (the player's refresh saves the copy it began with).
		Assert.True(waitFor(() => GuildAccount.Me.coins == FEE + 300 && Object.FindObjectsOfType<Loading>().Length == 0));
		PlayerRecord before = servers.game.players["p14"];
		int[] characters = (int[])before.characters.Clone(), vmgs = (int[])before.vmgs.Clone();

		Object.FindObjectOfType<trayManager>().SendMessage("onClick");
		Assert.True(waitFor(() => account.coins == 300));
		Engine.Run(1f);
		int changed = Enumerable.Range(0, characters.Length).Count(i => before.characters[i] != characters[i])
			+ Enumerable.Range(0, vmgs.Length).Count(i => before.vmgs[i] != vmgs[i])
			+ Enumerable.Range(0, me.blades.Length).Count(i => Server.Player.myPlayer().blades[i] != me.blades[i]);
		Assert.Equal(1, changed);
	}

	// The Hotel scene, once its account and player have been refreshed.
	void loadHotel()
	{
		Engine.RegisterScene("Hotel", _ => {
			Object.Instantiate(Resources.Load("Scenes/Hotel"));
			GameObject.Find("Main Camera").tag = "MainCamera";
			setParts(GameObject.Find("HotelManager").GetComponent<HotelManager>());
		});
		Application.LoadLevel("Hotel");
		Assert.True(waitFor(() => GuildAccount.Me.coins == FEE + 300 && Object.FindObjectsOfType<Loading>().Length == 0));
	}

	// The gacha's prefabs, each a part of Scenes/GatyaParts.
	static void setParts(GatyaManager gatya)
	{
		Transform parts = ((GameObject)Resources.Load("Scenes/GatyaParts")).transform;
		parts.Find("analyzer").GetComponent<StatusAnalyzer>().paramPrehab = (GameObject)Resources.Load("Scenes/ParamLabel");
		gatya.exitPrehab = parts.Find("exit").gameObject;
		gatya.statusPrehab = parts.Find("status").gameObject;
		gatya.wallPopupPrehab = parts.Find("wallPopup").gameObject;
		gatya.statusAnalyzerPrehab = parts.Find("analyzer").gameObject;
		gatya.upperPrehab = parts.Find("upper").gameObject;
		gatya.trayPrehab = parts.Find("tray").gameObject;
		gatya.gatyaSoundPrehab = parts.Find("sound").gameObject;
		gatya.levelupPrehab = parts.Find("levelup").gameObject;
		gatya.informDialogPrehab = (GameObject)Resources.Load("SimpleDialog/Inform");
	}
}
