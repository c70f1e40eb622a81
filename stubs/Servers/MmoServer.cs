// Stand-in for the outdoor field's MMO line server on TCP 127.0.0.1:40201 (MMOSocket, MMOConnecter, MTPClient).
// A connection names its role in its first line: WRITE (the player's commands), READ (what the player receives) or
// TRANS (one MTPClient request); then "REGISTER <id> <address> <version>". A write connection of another version
// than the server's is refused with "VERSION INVALID <server version>". Players, the objects made on the field and
// the rooms are kept in memory; every reply and relay is computed from them. Lines are space-separated, command first.
// Titans come by a plain rule of the server's own: each player whose place it knows keeps titansNear titans within
// titanRange, each made 150 away on its side away from the field's centre, so that one comes anew when one falls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class MmoServer
{
	public int port = 40201;
	public string version = "2.0.0";
	public int titansNear = 2;
	public float titanRange = 400;

	public Dictionary<string, MmoUser> users = new Dictionary<string, MmoUser>();
	public Dictionary<string, MmoThing> things = new Dictionary<string, MmoThing>();
	public Dictionary<string, MmoRoomRecord> rooms = new Dictionary<string, MmoRoomRecord>();

	TcpListener listener;
	Timer clock;
	int lastRoomId;
	int lastTitanId;
	Random random = new Random();
	object stateLock = new object();

	public void Start()
	{
		listener = MmoConnection.Listen(port, serve);
		clock = new Timer(_ => { endRoomsOutOfTime(); spawnTitans(); }, null, 200, 200);
	}

	public void Stop()
	{
		if (listener == null) {
			return;
		}
		clock.Dispose();
		listener.Stop();
		listener = null;
		lock (stateLock) {
			foreach (MmoUser user in users.Values.ToList()) {
				user.write.Close(false);
				if (user.read != null) {
					user.read.Close(false);
				}
			}
			users.Clear();
		}
	}

	void serve(MmoConnection connection)
	{
		string role = connection.ReadLine();
		string[] register = (connection.ReadLine() ?? string.Empty).Split(' ');
		if (register[0] != "REGISTER" || register.Length < 2) {
			connection.Close(false);
			return;
		}
		if (role == "TRANS") {
			connection.Send("REGISTER OK");
			connection.Send(transaction(connection.ReadLine()));
			connection.Close(false);
		} else if (role == "WRITE") {
			serveWrite(connection, register);
		} else if (role == "READ") {
			serveRead(connection, register[1]);
		} else {
			connection.Close(false);
		}
	}

	string transaction(string request)
	{
		lock (stateLock) {
			if (request == "USERCOUNT") {
				return users.Count.ToString();
			}
		}
		return "ERROR";
	}

	void serveWrite(MmoConnection connection, string[] register)
	{
		if (register.Length < 4) {
			connection.Send("REGISTER FAILED");
			connection.Close(false);
			return;
		}
		if (register[3] != version) {
			connection.Send("VERSION INVALID " + version);
			connection.Close(false);
			return;
		}
		MmoUser user = new MmoUser { id = register[1], address = register[2], write = connection };
		lock (stateLock) {
			if (users.ContainsKey(user.id)) {
				leave(users[user.id]);
			}
			users[user.id] = user;
		}
		connection.Send("REGISTER OK");
		string line;
		while ((line = connection.ReadLine()) != null) {
			lock (stateLock) {
				command(user, line.Split(' '));
			}
		}
		lock (stateLock) {
			if (users.ContainsKey(user.id) && users[user.id] == user) {
				leave(user);
			}
		}
	}

	void serveRead(MmoConnection connection, string id)
	{
		lock (stateLock) {
			MmoUser user;
			if (!users.TryGetValue(id, out user) || user.read != null) {
				connection.Close(false);
				return;
			}
			user.read = connection;
			connection.Send("REGISTER OK");
			foreach (MmoThing thing in things.Values) {
				connection.Send(thing.MakeLine());
			}
		}
		while (connection.ReadLine() != null) {
		}
	}

	// A player leaves the field: the read side gets the close signal, its rooms see it go, the objects it made go
	// with it and the titans it kept pass to the nearest player left.
	void leave(MmoUser user)
	{
		users.Remove(user.id);
		user.write.Close(false);
		if (user.read != null) {
			user.read.Close(true);
		}
		foreach (MmoRoomRecord room in rooms.Values.Where(r => r.members().Contains(user.id)).ToList()) {
			leaveRoom(room, user.id);
		}
		foreach (MmoThing thing in things.Values.Where(t => t.ownerId == user.id).ToList()) {
			MmoUser heir = nearest(thing.x, thing.z);
			if (thing.titan != null && heir != null) {
				thing.ownerId = heir.id;
				broadcast("RECVOWNER " + thing.id + " " + heir.id);
			} else {
				things.Remove(thing.id);
				broadcast("RECVDESTROY " + thing.id);
			}
		}
	}

	void command(MmoUser user, string[] p)
	{
		string rest = p.Length > 0 ? string.Join(" ", p.Skip(1)) : string.Empty;
		switch (p[0]) {
		case "POS":
			user.x = number(p[1]);
			user.z = number(p[2]);
			break;
		case "SENDMAKE":
			make(new MmoThing { id = p[1], fileName = p[2], ownerId = user.id, x = number(p[3]), z = number(p[4]), data = p[5] });
			break;
		case "SENDSERIALIZE":
			serialize(user, p);
			break;
		case "SENDRPC":
			if (things.ContainsKey(p[1])) {
				broadcast("RECVRPC " + rest, user);
			}
			break;
		case "SENDDESTROY":
			if (things.Remove(p[1])) {
				broadcast("RECVDESTROY " + p[1]);
			}
			break;
		case "MESSEND":
			if (users.ContainsKey(p[1])) {
				users[p[1]].Send("MESRECV " + user.id + " " + string.Join(" ", p.Skip(2)));
			}
			break;
		case "SENDREQALLUSERS":
			user.Send("RECVREQALLUSERS " + Json.Write(users.Values.Select(u => new { u.id, position = vector(u.x, u.z) }).ToList()));
			break;
		case "REQROOMLIST":
			user.Send("RESROOMLIST " + "[" + string.Join(",", rooms.Values.Select(r => r.Text())) + "]");
			break;
		case "REQCREATEROOM":
			createRoom(user, p);
			break;
		case "REQROOMINFO":
			user.Send("RESROOMINFO " + (rooms.ContainsKey(p[1]) ? rooms[p[1]].Text() : "null"));
			break;
		case "REQJOINROOM":
			joinRoom(user, p);
			break;
		case "REQLEAVEROOM":
			if (rooms.ContainsKey(p[1])) {
				leaveRoom(rooms[p[1]], user.id);
			}
			user.Send("RESLEAVEROOM");
			break;
		case "REQSTARTGAME":
			startGame(user, p[1]);
			break;
		case "SENDADDSCORE":
			addScore(user, p[1], p[2], p[3]);
			break;
		case "REQTIMELIMIT":
			user.Send("RESTIMELIMIT " + p[1] + " " + (rooms.ContainsKey(p[1]) ? rooms[p[1]].timeLeft(DateTime.Now) : 0));
			break;
		default:
			Console.WriteLine("[MmoServer] unknown command from " + user.id + ": " + string.Join(" ", p));
			break;
		}
	}

	void make(MmoThing thing)
	{
		if (things.ContainsKey(thing.id)) {
			return;
		}
		things[thing.id] = thing;
		broadcast(thing.MakeLine());
	}

	// A titan made by the server on the field at (x, z), kept by the player nearest to it; null when nobody is there.
	public MmoThing MakeTitan(MmoTitanRecord titan, float x, float z)
	{
		lock (stateLock) {
			MmoUser keeper = nearest(x, z);
			if (keeper == null) {
				return null;
			}
			MmoThing thing = new MmoThing { id = titan.id, fileName = titan.prefabPath, ownerId = keeper.id, x = x, z = z,
				data = vector(x, 0, z) + ",0|0|0|1", titan = Json.Write(titan), titanRecord = titan };
			make(thing);
			return thing;
		}
	}

	// A player at 0 0 has not said where it is yet (the game drops such players from its lists too).
	void spawnTitans()
	{
		lock (stateLock) {
			foreach (MmoUser user in users.Values.Where(u => u.x != 0 || u.z != 0).ToList()) {
				if (things.Values.Count(t => t.titan != null && Math.Abs(t.x - user.x) < titanRange && Math.Abs(t.z - user.z) < titanRange) < titansNear) {
					double angle = Math.Atan2(user.z - 3000, user.x - 3000) + (random.NextDouble() - 0.5) * Math.PI / 2;
					float x = user.x + 150 * (float)Math.Cos(angle), z = user.z + 150 * (float)Math.Sin(angle);
					MakeTitan(titanAt(x, z), x, z);
				}
			}
		}
	}

	// A titan (the game's first kind, kyojin_richard) of the level band of the map at (x, z).
	MmoTitanRecord titanAt(float x, float z)
	{
		int band = Math.Min(15, (int)(Math.Sqrt((x - 3000) * (x - 3000) + (z - 3000) * (z - 3000)) / MapPanel.PANEL_SIZE));
		return new MmoTitanRecord { id = "titan" + (++lastTitanId), prefabPath = "kyojin_richard", level = band + 1, levelBand = band,
			name = "巨人", englishName = "Titan", score = 100 * (band + 1),
			initdata = "kyojin_richard+" + vector(x, 0, z) + "+0|0|0|1+" + (10 + band) + "+3+0.1+false+2+6+5+1+0+10" };
	}

	// Only the owner moves its object; the others receive where it is and who owns it.
	void serialize(MmoUser user, string[] p)
	{
		MmoThing thing;
		if (!things.TryGetValue(p[1], out thing) || thing.ownerId != user.id) {
			return;
		}
		thing.x = number(p[2]);
		thing.z = number(p[3]);
		broadcast("RECVSERIALIZE " + thing.id + " " + thing.ownerId + " " + string.Join(" ", p.Skip(4)), user);
	}

	// REQCREATEROOM mode maxNum timeLimitSec guild name... level rating
	void createRoom(MmoUser user, string[] p)
	{
		MmoRoomRecord room = new MmoRoomRecord {
			id = (++lastRoomId).ToString(), mode = p[1], maxMemberNum = int.Parse(p[2]), timeLimitSec = int.Parse(p[3]),
			name = string.Join(" ", p.Skip(5).Take(p.Length - 7)), masterId = user.id, initialPosition = vector(user.x, user.z)
		};
		if (room.mode != "FREE") {
			room.teams.Add(new MmoRoomRecord.Team { id = "2" });
		}
		string guild = p[4] == "none" ? null : p[4];
		MmoRoomRecord.Team team = room.seatFor(guild);
		if (team == null) {
			user.Send("RESCREATEROOM none null");
			return;
		}
		foreach (MmoRoomRecord old in rooms.Values.Where(r => r.members().Contains(user.id)).ToList()) {
			leaveRoom(old, user.id);
		}
		room.add(user.id, team, int.Parse(p[p.Length - 2]), int.Parse(p[p.Length - 1]));
		rooms[room.id] = room;
		user.Send("RESCREATEROOM " + team.id + " " + room.Text());
	}

	// REQJOINROOM roomId guild level rating
	void joinRoom(MmoUser user, string[] p)
	{
		MmoRoomRecord room;
		MmoRoomRecord.Team team = null;
		if (rooms.TryGetValue(p[1], out room) && room.teamOf(user.id) == null) {
			team = room.seatFor(p[2] == "none" ? null : p[2]);
		}
		if (team == null) {
			user.Send("RESJOINROOM FAILED none " + (room == null ? "null" : room.Text()));
			return;
		}
		room.add(user.id, team, int.Parse(p[3]), int.Parse(p[4]));
		user.Send("RESJOINROOM SUCCEEDED " + team.id + " " + room.Text());
		tellMembers(room, "RECVSTATUSCHANGE " + room.Text(), user.id);
	}

	void leaveRoom(MmoRoomRecord room, string userId)
	{
		room.remove(userId);
		if (room.members().Count == 0) {
			rooms.Remove(room.id);
			return;
		}
		tellMembers(room, "RECVSTATUSCHANGE " + room.Text(), null);
	}

	void startGame(MmoUser user, string roomId)
	{
		MmoRoomRecord room;
		if (!rooms.TryGetValue(roomId, out room) || room.teamOf(user.id) == null || room.startTime >= 0) {
			return;
		}
		room.startedAt = DateTime.Now;
		room.startTime = (int)(room.startedAt - room.madeAt).TotalSeconds;
		user.Send("RESSTARTGAME " + room.Text());
		tellMembers(room, "RECVSTARTGAME " + room.Text(), user.id);
	}

	// SENDADDSCORE roomId titanId teamId: the titan counts once, for the team of the player who took it down.
	void addScore(MmoUser user, string roomId, string titanId, string teamId)
	{
		MmoRoomRecord room;
		MmoThing thing;
		if (!rooms.TryGetValue(roomId, out room) || room.startTime < 0 || !things.TryGetValue(titanId, out thing) || thing.titanRecord == null) {
			return;
		}
		MmoRoomRecord.Team team = room.teams.FirstOrDefault(t => t.id == teamId && t.members.Contains(user.id));
		if (team == null || room.teams.Any(t => t.titans.Any(s => s.titanId == titanId))) {
			return;
		}
		MmoTitanRecord titan = thing.titanRecord;
		team.titans.Add(new MmoRoomRecord.Score { titanId = titanId, titanPrefabName = titan.prefabPath, lv = titan.level,
			score = titan.score, userId = user.id, name = titan.name, englishName = titan.englishName });
		tellMembers(room, "RECVADDSCORE " + titanId + " " + room.Text(), null);
	}

	void endRoomsOutOfTime()
	{
		lock (stateLock) {
			foreach (MmoRoomRecord room in rooms.Values.Where(r => r.startTime >= 0 && r.timeLeft(DateTime.Now) == 0).ToList()) {
				room.end();
				rooms.Remove(room.id);
				tellMembers(room, "RECVENDGAME " + room.Text(), null);
			}
		}
	}

	void tellMembers(MmoRoomRecord room, string line, string except)
	{
		foreach (string member in room.members().Where(m => m != except && users.ContainsKey(m))) {
			users[member].Send(line);
		}
	}

	// To every user on the line, or to every one but the sender (an RPC or a serialized state, which the sender has run
	// already).
	void broadcast(string line, MmoUser sender = null)
	{
		foreach (MmoUser user in users.Values.Where(u => u != sender)) {
			user.Send(line);
		}
	}

	MmoUser nearest(float x, float z)
	{
		return users.Values.OrderBy(u => (u.x - x) * (u.x - x) + (u.z - z) * (u.z - z)).FirstOrDefault();
	}

	static float number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static string vector(params float[] values)
	{
		return string.Join("|", values.Select(v => v.ToString(CultureInfo.InvariantCulture)));
	}
}
