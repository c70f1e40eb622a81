using UnityEngine;
using Xunit;

// Job 26: the player's horse on the field: struck by a titan it dies on every client, its death goes to the horses API,
// and it is destroyed on the MMO network.
public class HorseTests : OutdoorTest
{
	[Fact]
	public void Horse()
	{
		connectTwo();
		OutdoorMessageManager messages = messageLog();
		HorseScript horse = null;
		MMONetwork.Instantiate("Outdoor/Horse_Prefab", new Vector3(1, 0, 2), Quaternion.identity, "HorseOfalice", g => horse = g.GetComponent<HorseScript>());
		Assert.True(waitFor(() => horse != null && HorseScript.myHorse == horse));
		Assert.Equal(servers.horses.horses[0].speed, horse.param.speed);
		Assert.Null(servers.guild.users["alice"].horses[0].reviveTime);

		horse.onHittenByTitan();
		Assert.True(waitFor(() => saw(bob, "RECVRPC HorseOfalice DeathMMO")));
		Assert.True(waitFor(() => saw(bob, "RECVDESTROY HorseOfalice")));
		Assert.True(waitFor(() => MMONetwork.findByObjId("HorseOfalice") == null));
		Assert.True(waitFor(() => servers.guild.users["alice"].horses[0].reviveTime != null));
		Assert.Contains(LanguageManager.getString(337), messages.GetLatestMessages(OutdoorMessageManager.MessageTag.System)[0].text);
	}
}
