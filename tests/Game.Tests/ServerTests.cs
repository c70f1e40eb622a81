/*
 * Runs Server and Server.Request against the test game API: registering, refreshing and changing
 * gold on the player record, stamina regained over time, a save made while a refresh waits,
 * time-outs, version expiry and bans. Replies come asynchronously, so each call sets a value in
 * its callback and waitFor polls it. servers.replyDelay slows the replies so the time-out and
 * mid-refresh cases can happen.
 */
using System;
using UnityEngine;
using Xunit;

// The player record on the game API through Server.Request and APIConnecter.
public class ServerTests : ServersTest
{
	[Fact]
	public void PlayerRecord()
	{
		// Saved as the local player first; Register's reply then becomes its json and is saved
		// again, so myPlayer returns the registered record.
		Server.Player me = new Server.Player("p19", "hana");
		me.saveAsMe();
		object registered = null;
		me.Register(o => registered = o);
		Assert.True(waitFor(() => registered != null));
		me.json = (Server.Player.PlayerJSON)registered;
		me.saveAsMe();
		Assert.Equal("hana", servers.game.players["p19"].name);

		// Gold is changed on the server side only; reflesh has to bring the new value down.
		servers.game.players["p19"].gold = 7;
		bool refleshed = false;
		Server.Player.myPlayer().reflesh(() => refleshed = true);
		Assert.True(waitFor(() => refleshed));
		Assert.Equal(7, Server.Player.myPlayer().json.gold);
		Assert.Equal(Server.STAMINA_MAX_DEFAULT, Server.Player.myPlayer().getNowStamina());

		bool? spent = null;
		// Query fields are comma-separated: 7 - 5 leaves 2, and the local player's json follows.
		new Server().sendQuary("goldIncr,id=p19,amount=-5", b => spent = b);
		Assert.True(waitFor(() => spent != null));
		Assert.True(spent.Value);
		Assert.Equal(2, Server.Player.myPlayer().json.gold);
	}

	[Fact]
	public void SpendPastTheBalance_ReportsFailureAndKeepsThePlayer()
	{
		player("p19", "hana");
		bool? spent = null;
		// Spending 1 from 0 would go below zero, so the query fails and gold stays 0 on both
		// sides.
		new Server().sendQuary("goldIncr,id=p19,amount=-1", b => spent = b);
		Assert.True(waitFor(() => spent != null));
		Assert.False(spent.Value);
		Assert.Equal(0, servers.game.players["p19"].gold);
		Assert.Equal(0, Server.Player.myPlayer().json.gold);
	}

	[Fact]
	public void Stamina_ComesBackAPointEveryTenMinutes_UpToTheMax()
	{
		player("p19", "hana");
		Server.offset_time = -1;
		PlayerRecord record = servers.game.players["p19"];
		// Trace: 35 minutes at a point per ten minutes gives 3 points, and 5 + 3 = 8.
		record.stamina_prev_num = 5;
		record.stamina_prev_time = GameApi.timeText(DateTime.Now.AddMinutes(-35));
		bool refleshed = false;
		Server.Player.myPlayer().reflesh(() => refleshed = true);
		Assert.True(waitFor(() => refleshed));
		Assert.Equal(8, Server.Player.myPlayer().getNowStamina());

		// Five hours would be 30 points, capped at STAMINA_MAX_DEFAULT.
		record.stamina_prev_time = GameApi.timeText(DateTime.Now.AddHours(-5));
		refleshed = false;
		Server.Player.myPlayer().reflesh(() => refleshed = true);
		Assert.True(waitFor(() => refleshed));
		Assert.Equal(Server.STAMINA_MAX_DEFAULT, Server.Player.myPlayer().getNowStamina());
	}

	// What is saved while the refresh waits for its reply (the equipment gacha's blades) stays.
	[Fact]
	public void Reflesh_KeepsWhatIsSavedWhileItWaits()
	{
		player("p19", "hana");
		servers.replyDelay = 500;
		bool refleshed = false;
		Server.Player.myPlayer().reflesh(() => refleshed = true);
		Server.Player me = Server.Player.myPlayer();
		// Blades added after reflesh starts but before its delayed reply must not be overwritten
		// when the reply lands.
		me.blades[1] += 20;
		me.saveAsMe();
		Assert.True(waitFor(() => refleshed));
		Assert.Equal(20, Server.Player.myPlayer().blades[1]);
	}

	[Fact]
	public void NoReplyWithinTheTimeout_GivesNull()
	{
		player("p19", "hana");
		servers.replyDelay = 30000;
		bool called = false;
		object got = "none";
		new Server.Request<Server.Player.PlayerJSON>().SendreqAsync("getData,id=p19", o => { called = true; got = o; });
		// Runs a second past CONSTANT_TIME_OUT; the callback must be called with null rather than
		// never.
		Engine.RunUntil(() => called, Server.CONSTANT_TIME_OUT + 1f);
		Assert.True(called);
		Assert.Null(got);
	}

	[Fact]
	public void VersionExpired_RunsTheHandlerNotTheCaller()
	{
		player("p19", "hana");
		servers.game.minVersion = "9.0.0";
		bool handled = false, callerRan = false;
		NowLoading.versionExpiredDelegate = () => handled = true;
		new Server.Request<string>().SendreqAsync("getTime", o => callerRan = true);
		Assert.True(waitFor(() => handled));
		// Gives the caller half a second to run; the result is checked only after the handler is
		// cleared.
		waitFor(() => callerRan, 0.5f);
		// The static handler is cleared before the assert, so a failure does not leave it set for
		// other tests.
		NowLoading.versionExpiredDelegate = null;
		Assert.False(callerRan);
	}

	[Fact]
	public void Banned_FailsTheQueryAndKeepsThePlayer()
	{
		player("p19", "hana");
		// A banned id fails even a positive change, and neither side's gold moves.
		servers.game.banned.Add("p19");
		bool? result = null;
		new Server().sendQuary("goldIncr,id=p19,amount=5", b => result = b);
		Assert.True(waitFor(() => result != null));
		Assert.False(result.Value);
		Assert.Equal(0, servers.game.players["p19"].gold);
		Assert.Equal(0, Server.Player.myPlayer().json.gold);
	}
}
