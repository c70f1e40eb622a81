using UnityEngine;
using Xunit;

// Job 24: push notifications: the device token is registered with the notification server; a message shows the dialog.
public class NotificationTests : ServersTest
{
	[Fact]
	public void PushNotifications()
	{
		player("p24", "mio");
		PlayerPrefs.SetString("device-token", "token-24");
		NotificationManager.Register();
		Assert.True(waitFor(() => servers.notify.devices.ContainsKey("p24")));
		Assert.Equal("token-24", servers.notify.devices["p24"].token);
		Assert.Equal("android", servers.notify.devices["p24"].type);

		NotificationManager.Initialize();
		GameObject.Find("NotificationManager").SendMessage("receiveNotification", "Double exp tonight");
		Engine.Step();
		GameObject dialog = GameObject.Find("NotificationDialog(Clone)");
		Assert.Equal("Double exp tonight", dialog.transform.GetChild(0).GetComponent<UILabel>().text);
	}
}
