using UnityEngine;
using Xunit;

// The player walks the street with the pad into a door, whose board is tapped to enter: mission select, the equipment
// gacha, the shops and the Hotel; the stamina gauge's restore button opens the stamina page until its return.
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
		Application.LoadLevel("Street");
		Engine.Step();
		return StreetManager.manager;
	}

	// Holds the pad toward the door (right or left on the screen) until the door's board shows, lets go and taps the board.
	internal static void enter(StreetManager street, string door)
	{
		string toward = GameObject.Find(door).transform.position.z > 0 ? "240 128" : "48 128";
		input("touch 0 Began 144 128");
		Engine.Step();
		input("touch 0 Moved " + toward);
		Assert.True(Engine.RunUntil(() => street.selectedName == door && street.bar.activeSelf, 6f), door);
		input("touch 0 Ended " + toward);
		Engine.Step();
		input("click bar");
	}

	[Fact]
	public void Street()
	{
		player("p5", "Haru");
		guildAccount(servers);
		string[,] doors = { { "Door_VMGShop", "Shop" }, { "Door_BladeShop", "Shop" }, { "Door_Hotel", "Hotel" } };
		for (int i = 0; i < doors.GetLength(0); i++) {
			enter(street(), doors[i, 0]);
			Assert.True(waitFor(() => Application.loadedLevelName == doors[i, 1]));
		}
		Assert.Equal(ShopManager.SHOP_MODE_BLADE, ShopManager.shopMode);
		Assert.Equal("Street", GatyaManager.returnScene);

		StreetManager s = street();
		Assert.Equal("Street", StatusManager.ReturnScene);
		input("click restoreButton");
		Assert.Contains("/users/p5/stamina?", Object.FindObjectOfType<WebViewObject>().url);
		input("page return");
		Assert.True(waitFor(() => Object.FindObjectOfType<WebViewObject>() == null));
		enter(s, "Door_Mission");
		Assert.Equal("city_board_MISSION_JA", s.bar.GetComponent<UIButton>().normalSprite);
		Assert.True(waitFor(() => Object.FindObjectOfType<ScrollManager>() != null));
		Assert.False(s.staminaBar.gameObject.activeSelf);

		enter(street(), "Door_Equip");
		Engine.Step();
		Assert.NotNull(Object.FindObjectOfType<WeaponGatyaManager>());
		Assert.True(Camera.main.GetComponent<GatyaCameraManager>().enabled);
		Assert.False(Camera.main.GetComponent<CameraWork>().enabled);
	}
}
