using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// Job 31: the small services: the camera setting, the loading tips, the player dialog's profile page, the online picture.
public class ServicesTests : ServersTest
{
	static GameObject scene(string name, string part)
	{
		return (GameObject)Object.Instantiate(((GameObject)Resources.Load("Scenes/" + name)).transform.Find(part).gameObject);
	}

	[Fact]
	public void SmallServices_CameraSettingPersists()
	{
		scene("Setting", "scene");
		Engine.Step();
		Assert.False(CameraWork.isNormalRotate);
		SettingManager.manager.settingPushed();
		UIToggle check = GameObject.Find("check").GetComponent<UIToggle>();
		Assert.True(check.value);
		check.OnClick();
		GameObject.Find("close").GetComponent<UIButton>().OnClick();
		Engine.Step();
		Assert.Null(GameObject.Find("settingPrehab(Clone)"));

		// The app starts again: the camera reads the setting saved before.
		Engine.Reset();
		scene("Setting", "scene");
		Engine.Step();
		Assert.True(CameraWork.isNormalRotate);
	}

	[Fact]
	public void SmallServices_PlayerDialogOpensTheProfilePageOverALoadingTip()
	{
		player("p31", "mikasa");
		servers.guild.tips = new List<string> { "Cut the nape." };
		typeof(LoadingManager).GetField("sentences", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		PlayerListComponent entry = scene("PlayerList", "item").GetComponent<PlayerListComponent>();
		entry.playerId = "p31";
		entry.room = new MMORoom { mode = MMORoom.BATTLE_MODE_FREE };
		entry.allPlayers = new ListX<GuildAccount.Account>();
		Assert.True(waitFor(() => entry.allPlayers.Count == 1, 30f));

		entry.Clicked();
		Engine.Step();
		PlayerDialog dialog = Object.FindObjectOfType<PlayerDialog>();
		Assert.Equal("mikasa", dialog.transform.FindChild("name").GetComponent<UILabel>().text);
		dialog.OpenSite();
		WebViewObject page = Object.FindObjectOfType<WebViewObject>();
		Assert.Equal("http://profiles.example/users/p31/profile", page.url);
		Assert.True(waitFor(() => GameObject.Find("prefab2D(Clone)").transform.FindChild("Label").GetComponent<UILabel>().text == "Cut the nape.", 30f));

		page.SendMessageFromPage("return");
		Engine.Step();
		Assert.True(dialog == null && page == null && GameObject.Find("prefab2D(Clone)") == null);
	}

	[Fact]
	public void SmallServices_OnlinePictureShown()
	{
		GameObject picture = OnlineFileUtil.showOnlinePicture("http://images.example/yokoku.jpg", 0.3f, new Vector2(0.3f, 0.52f));
		Assert.True(waitFor(() => picture.GetComponent<GUITexture>() != null, 30f));
		Assert.Equal(ImagesApi.BLANK, ((Texture2D)picture.GetComponent<GUITexture>().texture).EncodeToPNG());
		Assert.Equal(new Vector3(0.3f, 0.52f, 0f), picture.transform.position);
	}
}
