using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// Base of the outdoor field's tests: the servers stand-in (with the map, items, horses and MMO line servers), the
// game's player saved on this device as a first launch leaves it (its guild account has an id of its own, made before the
// player) and that account fetched, as the title does; and a second client on the MMO line server whose lines a test
// types by hand.
public abstract class OutdoorTest : ServersTest
{
	// What the second client on the MMO line server receives, and the line it writes to.
	protected List<string> bob = new List<string>();
	protected StreamWriter other;

	protected string me(string id, string name)
	{
		string guildId = GuildAccount.PlayerId;
		player(id, name);
		Assert.True(waitFor(() => servers.guild.users.ContainsKey(guildId)));
		bool done = false;
		GuildAccount.Get(guildId, a => done = true);
		Assert.True(waitFor(() => done));
		return guildId;
	}

	// The second client ("bob", a player of the game API) registered on the MMO line server: its write line, then its read line.
	protected void second()
	{
		servers.game.players["bob"] = new PlayerRecord { playerid = "bob", name = "Bob", invite_code = "INVITEbob", stamina_prev_time = GameApi.timeText(DateTime.Now) };
		servers.guild.user("bob");
		other = register("WRITE");
		Assert.Equal("REGISTER OK", new StreamReader(other.BaseStream).ReadLine());
		collect(new StreamReader(register("READ").BaseStream), bob);
		Assert.True(waitFor(() => saw(bob, "REGISTER OK")));
	}

	StreamWriter register(string role)
	{
		StreamWriter line = new StreamWriter(new TcpClient("127.0.0.1", servers.mmo.port).GetStream()) { NewLine = "\n", AutoFlush = true };
		line.WriteLine(role);
		line.WriteLine("REGISTER bob 127.0.0.1 " + servers.mmo.version);
		return line;
	}

	// The game's player goes out of the gate choice's Go (the north gate) to the field; gives its guild id.
	protected string goOut()
	{
		string guildId = me("alice", "Alice");
		Application.LoadLevel("OutdoorSelecter");
		Engine.Run(1f);
		input("click go");
		Assert.True(waitFor(() => Application.loadedLevelName == "outdoor"));
		return guildId;
	}

	// ... and is on the field, riding its horse.
	protected string enterField()
	{
		string guildId = goOut();
		Assert.True(waitFor(() => Player.myPlayer != null && HorseScript.myHorse != null && HorseScript.myHorse.rider == Player.myPlayer, 30f));
		return guildId;
	}

	protected static string label(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	protected static bool saw(List<string> lines, string start)
	{
		lock (lines) {
			return lines.Any(l => l.StartsWith(start));
		}
	}
}
