using UnityEngine;
using Xunit;

// Push notifications: the news' way on registers the device's token with the notification server; a push that
// arrives shows the dialog.
public class NotificationTests : ServersTest
{
	[Fact]
	public void PushNotifications()
	{
		player("p24", "mio");
		toStreet();
		Assert.True(waitFor(() => servers.notify.devices.ContainsKey("p24")));
		Assert.Equal(PlayerPrefs.GetString("device-token"), servers.notify.devices["p24"].token);
		Assert.Equal("android", servers.notify.devices["p24"].type);

		input("push Double exp tonight");
		Engine.Step();
		Assert.Equal("Double exp tonight", GameObject.Find("NotificationDialog(Clone)/Label").GetComponent<UILabel>().text);
	}
}
