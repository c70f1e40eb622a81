using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// Base of the tests whose job talks to the game's servers: the servers stand-in runs in-process on 127.0.0.1 (ports 80 and
// 443; the host names point there by the hosts setting) with fresh state, and a player of the game API is ready.
public abstract class ServersTest : EngineTest, IDisposable
{
	protected readonly GameServers servers = new GameServers();

	protected ServersTest()
	{
		typeof(GuildConnecter).GetField("_client", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		servers.Start();
		ThreadUtil.Initialize();
		new GameObject("UI Root");
	}

	void IDisposable.Dispose()
	{
		servers.Stop();
		Dispose();
	}

	// A second client of a stand-in's line server: what it reads is kept in that list, on a thread of its own.
	protected static void collect(StreamReader reader, List<string> got)
	{
		new Thread(() => {
			string line;
			try {
				while ((line = reader.ReadLine()) != null) lock (got) got.Add(line);
			} catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
		}) { IsBackground = true }.Start();
	}

	// A player the servers know, saved on this device as the game's own player after its first launch.
	protected Server.Player player(string id, string name)
	{
		servers.game.players[id] = new PlayerRecord { playerid = id, name = name, invite_code = "INVITE" + id, stamina_prev_time = GameApi.timeText(DateTime.Now) };
		FlagManager.setFlag(FlagManager.FLAG_DONE_FIRST_LAUNCH, true);
		Server.Player me = new Server.Player(id, name);
		me.saveAsMe();
		return me;
	}

	// The app launched and its title tapped once the movie has ended, not before (the language chosen first on a fresh device).
	internal static void title()
	{
		Host.Launch("Opening");
		Engine.Step();
		if (Application.loadedLevelName == "Language") {
			Engine.Step();
			input("click done");
			Engine.Step();
		}
		Assert.Equal("Opening", Application.loadedLevelName);
		input("click Start_main");
		Assert.False(GameObject.Find("namePrehab(Clone)") || GameObject.Find("newsPrehab(Clone)"));
		Engine.Run(GameObject.Find("movie").GetComponent<opmovie>().length + 0.1f);
		input("click Start_main");
	}

	// On to the news, its mails fetched.
	protected static void news()
	{
		title();
		Assert.True(waitFor(() => GameObject.Find("OnLineFile") != null));
	}

	// On from the news to Street, as the user goes.
	protected static void toStreet()
	{
		news();
		input("click button");
		Assert.True(waitFor(() => Application.loadedLevelName == "Street"));
		Engine.Step();
	}

	// Runs frames at the engine's pace in real time (the replies come on other threads) until done or the seconds are up, both on
	// the clock and in the game's own time (on a busy machine a frame takes longer than its time in the game).
	protected static bool waitFor(Func<bool> done, float seconds = 20f)
	{
		Stopwatch watch = Stopwatch.StartNew();
		float until = Time.unscaledTime + seconds;
		while (watch.Elapsed.TotalSeconds < seconds || Time.unscaledTime < until) {
			if (done()) return true;
			Thread.Sleep(10);
			Engine.Step();
		}
		return done();
	}
}
