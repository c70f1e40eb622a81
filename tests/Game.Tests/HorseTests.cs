using UnityEngine;
using Xunit;

// The player's horse on the field: ridden off and on and called with the action button; taken by a titan it
// dies on every client, its death goes to the horses API, and it is destroyed on the MMO network; a dead horse lives
// again once its time has come.
public class HorseTests : OutdoorTest
{
	// The player's horse (alive) in its guild account, fetched anew.
	static HorseData myHorse()
	{
		bool refleshed = false;
		GuildAccount.RefleshMe(a => refleshed = true);
		Assert.True(waitFor(() => refleshed));
		return GuildAccount.Me.myHorse;
	}

	[Fact]
	public void Horse()
	{
		servers.mmo.titansNear = 0;
		string guildId = enterField();
		HorseScript horse = HorseScript.myHorse;
		Assert.Same(horse, Player.myPlayer.myHorse);
		Assert.Equal("HorseOf" + guildId, Player.myPlayer.state.horse_id);
		Assert.Equal(servers.horses.horses[0].speed, horse.param.speed);
		Assert.False(Player.myPlayer.GetComponent<BoxCollider>().enabled);

		Assert.True(waitFor(() => MissionPlayTests.button() == Player.RIGHT_BOTTOM_BTN_HORSE_RIDE_OFF, 5f));
		input("click r_btn_attack");
		Assert.Null(horse.rider);
		Assert.Null(Player.myPlayer.myHorse);
		Assert.True(Player.myPlayer.GetComponent<BoxCollider>().enabled);
		Vector3 away = horse.transform.position + 100 * Camera.main.transform.forward.ToFlatVector3();
		Assert.True(OutdoorResultTests.rideTo(() => away, () => Vector3.Distance(Player.myPlayer.transform.position, horse.transform.position) > 40, 30f));
		Assert.True(waitFor(() => MissionPlayTests.button() == Player.RIGHT_BOTTOM_BTN_HORSE_CALL, 5f));
		input("click r_btn_attack");
		Assert.False(horse.canCallNow);
		Engine.Run(2f);
		Assert.True(Vector3.Angle(horse.transform.forward, (Player.myPlayer.transform.position - horse.transform.position).ToFlatVector3()) < 1f);
		Assert.True(OutdoorResultTests.rideTo(() => horse.transform.position, () => MissionPlayTests.button() == Player.RIGHT_BOTTOM_BTN_HORSE_RIDE_ON, 30f));
		input("click r_btn_attack");
		Assert.Same(Player.myPlayer, horse.rider);

		// Ridden up in front of a titan, which goes for the rider and takes the horse instead: it dies on every client.
		second();
		servers.mmo.titansNear = 1;
		Assert.True(waitFor(() => EnemyManager.enemies.Count == 1));
		// The rider is pulled off once the titan has it; the other client then sees the death by the line server's time.
		// Ridden on at full push, the horse may circle the titan for good; it stops once the titan goes for it, and waits.
		BasicEnemy enemy = EnemyManager.enemies[0];
		Transform titan = enemy.transform;
		bool taken = false;
		for (int i = 0; i < 3 && !taken; i++)
		{
			OutdoorResultTests.rideTo(() => titan.position + 15 * titan.forward, () => horse.rider == null || enemy.nowState == StateIds.Chase, 30f);
			taken = Engine.RunUntil(() => horse.rider == null, 40f);
		}
		Assert.True(taken);
		Assert.True(waitFor(() => saw(bob, "RECVRPC HorseOf" + guildId + " DeathMMO")));
		Assert.True(waitFor(() => saw(bob, "RECVDESTROY HorseOf" + guildId)));
		Assert.True(waitFor(() => MMONetwork.findByObjId("HorseOf" + guildId) == null));
		Assert.True(waitFor(() => servers.guild.users[guildId].horses[0].reviveTime != null));
		Assert.Contains(OutdoorMessageManager.manager.GetLatestMessages(OutdoorMessageManager.MessageTag.System), m => m.text.Contains(LanguageManager.getString(337)));
		Assert.Null(myHorse());
		servers.guild.users[guildId].horses[0].reviveTime = GameApi.timeText(System.DateTime.Now);
		Assert.NotNull(myHorse());
		// The titan goes on for the player on foot; the test ends once a grab's camera has let go (its timer ends with the run).
		Assert.True(Engine.RunUntil(() => CameraWork.motionState != CameraWork.MOTION_STATE_GRAB_STARTED, 5f));
	}
}
