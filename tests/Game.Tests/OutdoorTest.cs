using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Base of the outdoor field's job tests: the servers stand-in (with the map, items, horses and MMO line servers), the
// game's player known to the game API and the guild API and saved on this device, and a main camera.
public abstract class OutdoorTest : ServersTest
{
	protected GameObject camera;
	// What the second client on the MMO line server receives, and that client.
	protected List<string> bob = new List<string>();
	protected MMOSocket other;

	protected OutdoorTest()
	{
		camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		camera.AddComponent<AudioListener>();
	}

	// The game's player with its guild account fetched, as the field refreshes it before connecting.
	protected void me(string id, string name)
	{
		player(id, name);
		servers.guild.user(id);
		bool done = false;
		GuildAccount.Get(id, a => done = true);
		waitFor(() => done);
	}

	protected void known(string id, string name)
	{
		servers.game.players[id] = new PlayerRecord { playerid = id, name = name, invite_code = "INVITE" + id, stamina_prev_time = GameApi.timeText(DateTime.Now) };
		servers.guild.user(id);
	}

	// The radar that the field's objects put their dots on.
	protected static RaderManager radar()
	{
		GameObject dot = new GameObject("dot");
		dot.AddComponent<UISprite>();
		new GameObject("arrow").transform.parent = dot.transform;
		GameObject go = new GameObject("Radar");
		go.SetActive(false);
		RaderManager r = go.AddComponent<RaderManager>();
		r.dotPrehab = dot;
		r.mapContainer = new GameObject("mapContainer");
		go.SetActive(true);
		return r;
	}

	// The kinds of horse from the guild API, as the field loads them first.
	protected static void horses()
	{
		bool loaded = false;
		HorseData.Load(() => loaded = true, null);
		waitFor(() => loaded);
	}

	// The game's own client ("alice", on the field with the radar and the horses loaded) and a second MMOSocket ("bob")
	// that sends the line commands by hand, both registered on the MMO line server.
	protected void connectTwo()
	{
		me("alice", "Alice");
		known("bob", "Bob");
		OnlineManager.isMMOMode = true;
		radar();
		horses();
		bool ready = false;
		MMONetwork.Connect("alice", () => ready = true);
		Assert.True(waitFor(() => ready));
		MMOConnecter.myId = "bob";
		other = MMOSocket.ConnectToServer(line => { lock (bob) bob.Add(line); }, () => { }, v => { }, () => { });
		Assert.True(waitFor(() => saw(bob, "REGISTER OK")));
	}

	// The game's player enters the outdoor field (Scenes/Outdoor) from the gate choice, until its player object is made.
	protected void enterField()
	{
		me("alice", "Alice");
		OnlineManager.isMMOMode = true;
		Mission.isOnlineMode = false;
		Engine.RegisterScene("outdoor", _ => {
			UnityEngine.Object.Instantiate(((GameObject)Resources.Load("Scenes/Outdoor")).transform.Find("scene").gameObject);
			GameObject.Find("Main Camera").tag = "MainCamera";
		});
		Application.LoadLevel("outdoor");
		Assert.True(waitFor(() => MMONetwork.findByObjId("PlayerOfalice") != null, 20f));
	}

	// The field's message log (chat and notices).
	protected static OutdoorMessageManager messageLog()
	{
		GameObject log = new GameObject("messages");
		GameObject raw = new GameObject("raw");
		raw.AddComponent<UIAnchor>();
		raw.AddComponent<UILabel>();
		raw.transform.parent = log.transform;
		OutdoorMessageManager messages = log.AddComponent<OutdoorMessageManager>();
		Engine.Step();
		return messages;
	}

	protected static bool saw(List<string> lines, string start)
	{
		lock (lines) {
			return lines.Any(l => l.StartsWith(start));
		}
	}
}
