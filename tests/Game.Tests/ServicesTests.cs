/*
 * The tests call player(), then toStreet or news to bring up the scene they need. The camera test
 * flips Street's setting toggle, closes the panel and restarts. The setting must then come back in
 * both CameraWork.isNormalRotate and the toggle. The picture test waits for the title's OnLineFile
 * object to get its GUITexture and compares its PNG with ImagesApi.BLANK.
 */
using UnityEngine;
using Xunit;

// The small services: Street's camera setting, kept after a restart; the title's online picture.
public class ServicesTests : ServersTest
{
	[Fact]
	public void SmallServices_CameraSettingPersists()
	{
		player("p31", "rin");
		toStreet();
		// The toggle reads the opposite of isNormalRotate: checked while it is false.
		Assert.False(CameraWork.isNormalRotate);
		input("click setting");
		Assert.True(GameObject.Find("settingPrehab(Clone)/check").GetComponent<UIToggle>().value);
		input("click check");
		input("click close");
		Engine.Step();
		Assert.Null(GameObject.Find("settingPrehab(Clone)"));

		Engine.Reset();
		toStreet();
		Assert.True(CameraWork.isNormalRotate);
		input("click setting");
		Assert.False(GameObject.Find("settingPrehab(Clone)/check").GetComponent<UIToggle>().value);
	}

	[Fact]
	public void SmallServices_OnlinePictureShown()
	{
		player("p31", "rin");
		news();
		GameObject picture = GameObject.Find("OnLineFile");
		// Waits up to 30 seconds, as the GUITexture is added only once the picture arrives.
		Assert.True(waitFor(() => picture.GetComponent<GUITexture>() != null, 30f));
		Assert.Equal(ImagesApi.BLANK, ((Texture2D)picture.GetComponent<GUITexture>().texture).EncodeToPNG());
		Assert.Equal(new Vector3(0.3f, 0.52f, 0f), picture.transform.position);
	}
}
