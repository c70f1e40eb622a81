using UnityEngine;
using Xunit;

// Job 26: the player's horse on the field: ridden, left and called; struck by a titan it dies on every client, its death
// goes to the horses API, and it is destroyed on the MMO network.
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

	[Fact]
	public void RidingOffAndCalling()
	{
		enterField();
		Assert.True(waitFor(() => HorseScript.myHorse != null && HorseScript.myHorse.rider == Player.myPlayer, 10f));
		HorseScript horse = HorseScript.myHorse;
		Assert.Same(horse, Player.myPlayer.myHorse);
		Assert.Equal("HorseOfalice", Player.myPlayer.state.horse_id);

		horse.RideOff(Player.myPlayer);
		Assert.Null(horse.rider);
		Assert.Null(Player.myPlayer.myHorse);
		Assert.Equal(string.Empty, Player.myPlayer.state.horse_id);
		Assert.True(Player.myPlayer.GetComponent<BoxCollider>().enabled);

		Player.myPlayer.transform.position = horse.transform.position + new Vector3(100, 0, 0);
		Assert.True(horse.canCallNow);
		horse.Call();
		Assert.False(horse.canCallNow);
		Engine.Run(2f);
		Assert.True(Vector3.Angle(horse.transform.forward, (Player.myPlayer.transform.position - horse.transform.position).ToFlatVector3()) < 1f);
	}
}
