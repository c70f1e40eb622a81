// Stand-in for the Photon cloud that the game's PUN client joins: a TCP line server on 127.0.0.1:4530 (the Photon stand-in in
// stubs/Plugins is its client). It keeps the rooms (name, open, visible, max players, custom properties, the players and their
// master) and relays what the players of a room send to each other. A value (a property's, an RPC argument, a streamed one)
// travels as one token that the client writes and reads ("i:2", "s:Tomo", "~" for null); the cloud compares tokens as they are.
// Client to cloud: CONNECT; CREATE name visible open max key=token...; JOIN name; RANDOM max key=token...; LEAVE;
// PROPS key=token... ("~" removes); FLAGS open visible; INSTANTIATE viewId prefab position rotation; DESTROY viewId;
// RPC others|master viewId method token...; SERIALIZE viewId token...
// Cloud to client: CONNECTED; ROOM name open visible max count masterActor key=token... (each change of a room, to its players
// and to the lobby); GONE name; LOBBY; JOINED name actor created; FAILED create|join|random; LEFT; and the relays, each with the
// sender's actor: INSTANTIATE actor ...; DESTROY viewId; RPC actor viewId method token...; SERIALIZE actor viewId token...
// A player who joins gets the room's objects made so far; the objects of a player who leaves go with it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;

public class PhotonCloud
{
	public int port = 4530;
	public Dictionary<string, PhotonRoomRecord> rooms = new Dictionary<string, PhotonRoomRecord>();

	List<PhotonClient> clients = new List<PhotonClient>();
	TcpListener listener;
	object stateLock = new object();

	public void Start()
	{
		listener = MmoConnection.Listen(port, connection => serve(new PhotonClient { connection = connection }));
	}

	public void Stop()
	{
		if (listener == null) {
			return;
		}
		listener.Stop();
		listener = null;
		lock (stateLock) {
			foreach (PhotonClient client in clients) {
				client.connection.Close(false);
			}
			clients.Clear();
			rooms.Clear();
		}
	}

	void serve(PhotonClient client)
	{
		lock (stateLock) {
			clients.Add(client);
		}
		string line;
		while ((line = client.connection.ReadLine()) != null) {
			lock (stateLock) {
				command(client, line.Split(' '));
			}
		}
		lock (stateLock) {
			leave(client);
			clients.Remove(client);
		}
	}

	void command(PhotonClient client, string[] p)
	{
		PhotonRoomRecord room = client.room;
		switch (p[0]) {
		case "CONNECT":
			client.Send("CONNECTED");
			lobby(client);
			break;
		case "CREATE":
			create(client, p);
			break;
		case "JOIN":
			join(client, rooms.GetValueOrDefault(Uri.UnescapeDataString(p[1])), "join");
			break;
		case "RANDOM":
			join(client, rooms.Values.FirstOrDefault(r => r.visible && (p[1] == "0" || r.maxPlayers.ToString() == p[1]) && r.Matches(p.Skip(2))), "random");
			break;
		case "LEAVE":
			leave(client);
			client.Send("LEFT");
			lobby(client);
			break;
		case "PROPS":
			room?.SetProperties(p.Skip(1));
			changed(room);
			break;
		case "FLAGS":
			if (room != null) {
				room.open = p[1] == "true";
				room.visible = p[2] == "true";
			}
			changed(room);
			break;
		case "INSTANTIATE":
			room?.made.Add("INSTANTIATE " + client.actor + " " + rest(p, 1));
			tell(room, client, "INSTANTIATE " + client.actor + " " + rest(p, 1));
			break;
		case "DESTROY":
			room?.made.RemoveAll(m => m.Split(' ')[2] == p[1]);
			tell(room, client, "DESTROY " + p[1]);
			break;
		case "RPC":
			foreach (PhotonClient to in room == null ? new List<PhotonClient>() : room.players.Where(c => c != client && (p[1] == "others" || c == room.players[0]))) {
				to.Send("RPC " + client.actor + " " + rest(p, 2));
			}
			break;
		case "SERIALIZE":
			tell(room, client, "SERIALIZE " + client.actor + " " + rest(p, 1));
			break;
		default:
			Console.WriteLine("[PhotonCloud] unknown command: " + string.Join(" ", p));
			break;
		}
	}

	void create(PhotonClient client, string[] p)
	{
		string name = Uri.UnescapeDataString(p[1]);
		if (client.room != null || rooms.ContainsKey(name)) {
			client.Send("FAILED create");
			return;
		}
		PhotonRoomRecord room = new PhotonRoomRecord { name = name, visible = p[2] == "true", open = p[3] == "true", maxPlayers = int.Parse(p[4]) };
		room.SetProperties(p.Skip(5));
		rooms[name] = room;
		enter(client, room, true);
	}

	void join(PhotonClient client, PhotonRoomRecord room, string how)
	{
		if (client.room != null || room == null || !room.open || room.isFull) {
			client.Send("FAILED " + how);
			return;
		}
		enter(client, room, false);
	}

	void enter(PhotonClient client, PhotonRoomRecord room, bool created)
	{
		client.actor = ++room.lastActor;
		client.room = room;
		room.players.Add(client);
		changed(room);
		client.Send("JOINED " + Uri.EscapeDataString(room.name) + " " + client.actor + " " + created.ToString().ToLower());
		foreach (string made in room.made) {
			client.Send(made);
		}
	}

	void leave(PhotonClient client)
	{
		PhotonRoomRecord room = client.room;
		if (room == null) {
			return;
		}
		client.room = null;
		room.players.Remove(client);
		foreach (string made in room.made.Where(m => m.Split(' ')[1] == client.actor.ToString()).ToList()) {
			room.made.Remove(made);
			tell(room, client, "DESTROY " + made.Split(' ')[2]);
		}
		if (room.players.Count == 0) {
			rooms.Remove(room.name);
			foreach (PhotonClient other in clients.Where(c => c.connected && c.room == null)) {
				other.Send("GONE " + Uri.EscapeDataString(room.name));
			}
			return;
		}
		changed(room);
	}

	// The room as it is now, to its players and to the clients in the lobby.
	void changed(PhotonRoomRecord room)
	{
		if (room == null) {
			return;
		}
		foreach (PhotonClient client in clients.Where(c => c.room == room || (c.connected && c.room == null))) {
			client.Send(room.Text());
		}
	}

	void lobby(PhotonClient client)
	{
		client.connected = true;
		foreach (PhotonRoomRecord room in rooms.Values) {
			client.Send(room.Text());
		}
		client.Send("LOBBY");
	}

	static void tell(PhotonRoomRecord room, PhotonClient from, string line)
	{
		foreach (PhotonClient to in room == null ? new List<PhotonClient>() : room.players.Where(c => c != from)) {
			to.Send(line);
		}
	}

	static string rest(string[] p, int from)
	{
		return string.Join(" ", p.Skip(from));
	}
}
