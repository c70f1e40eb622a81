using UnityEngine;
using Xunit;

// Job 5: the street's doors and the board tapped at each lead to mission select, the equipment gacha (and its status bar to
// Status), the shops and the Hotel.
public class StreetTests : ServersTest
{
	// The guild account of the player who has just been saved (and backed up), as the title leaves it.
	internal static void guildAccount(GameServers servers)
	{
		Assert.True(waitFor(() => servers.guild.users.ContainsKey(GuildAccount.PlayerId)));
		bool refleshed = false;
		GuildAccount.RefleshMe(a => refleshed = true);
		Assert.True(waitFor(() => refleshed));
	}

	internal static StreetManager street()
	{
		Engine.RegisterScene("Street", _ => {
			Object.Instantiate(((GameObject)Resources.Load("Scenes/Street")).transform.Find("scene").gameObject);
			GameObject.Find("Main Camera").tag = "MainCamera";
		});
		Application.LoadLevel("Street");
		Engine.Step();
		return StreetManager.manager;
	}

	// Walks into the door and taps the board.
	internal static void enter(StreetManager street, string door)
	{
		street.OnDoor(GameObject.Find(door));
		Engine.Step();
		street.onEnter();
	}

	[Fact]
	public void Street()
	{
		player("p5", "Levi");
		guildAccount(servers);
		Engine.RegisterScene("Shop", _ => { });
		Engine.RegisterScene("Hotel", _ => { });
		Engine.RegisterScene("Status", _ => { });
		string[,] doors = { { "Door_VMGShop", "Shop" }, { "Door_BladeShop", "Shop" }, { "Door_Hotel", "Hotel" } };
		for (int i = 0; i < doors.GetLength(0); i++) {
			enter(street(), doors[i, 0]);
			Assert.True(waitFor(() => Application.loadedLevelName == doors[i, 1]));
		}
		Assert.Equal(ShopManager.SHOP_MODE_BLADE, ShopManager.shopMode);
		Assert.Equal("Street", GatyaManager.returnScene);

		StreetManager s = street();
		Assert.Equal("Street", StatusManager.ReturnScene);
		enter(s, "Door_Mission");
		Assert.True(waitFor(() => Object.FindObjectOfType<ScrollManager>() != null));
		Assert.False(s.staminaBar.gameObject.activeSelf);

		enter(street(), "Door_Equip");
		Engine.Step();
		Assert.NotNull(Object.FindObjectOfType<WeaponGatyaManager>());
		Assert.True(Camera.main.GetComponent<GatyaCameraManager>().enabled);
		Assert.False(Camera.main.GetComponent<CameraWork>().enabled);
		Assert.True(waitFor(() => GameObject.Find("StatusPrehab") != null));
		GameObject.Find("StatusPrehab").SendMessage("onClickStatus");
		Assert.Equal("Status", Application.loadedLevelName);
		Assert.Equal("Street", StatusManager.ReturnScene);
	}
}
