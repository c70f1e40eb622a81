using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The online co-op room over the Photon cloud of the servers stand-in, from the lobby's choices to the mission scene.
// The other game in the room is a second connection to the cloud that sends the lines another game's client sends.
public class OnlineRoomTests : ServersTest, IDisposable
{
	TcpClient other;
	StreamWriter toCloud;
	readonly List<string> got = new List<string>();

	void IDisposable.Dispose()
	{
		other?.Close();
		servers.Stop();
		Dispose();
	}

	// The room scene, entered with the player's guild account as the title leaves it; the mission is the room's own default.
	void openRoom()
	{
		player("p10", "Tomo");
		StreetTests.guildAccount(servers);
		Application.LoadLevel("OnlineRoom");
		Assert.True(waitFor(() => PhotonNetwork.insideLobby && GameObject.Find("Choices2Prehab(Clone)") != null));
	}

	// Taps one of the lobby's choices once the last one has gone.
	static void choose(string label)
	{
		Engine.Run(3f);
		input("click " + label);
	}

	static void submit(string roomName)
	{
		Engine.Run(3f);
		input("type Input " + roomName);
		input("click LabelSubmit");
	}

	static SimpleDialog dialog(string name)
	{
		return GameObject.Find(name + "(Clone)")?.GetComponent<SimpleDialog>();
	}

	void connectOther()
	{
		other = new TcpClient("127.0.0.1", servers.photon.port);
		toCloud = new StreamWriter(other.GetStream()) { NewLine = "\n", AutoFlush = true };
		collect(new StreamReader(other.GetStream()), got);
		send("CONNECT");
	}

	void send(string line)
	{
		toCloud.WriteLine(line);
	}

	// The last line from the cloud that starts so and holds the part given, once it has come.
	string saw(string start, string part = "")
	{
		Func<string, bool> fits = l => l.StartsWith(start) && l.Contains(part);
		Assert.True(waitFor(() => { lock (got) return got.Any(fits); }), start + " " + part);
		lock (got) return got.Last(fits);
	}

	// The view id of the object of that prefab that the game made.
	string view(string prefab)
	{
		return saw("INSTANTIATE 1 ", " " + prefab + " ").Split(' ')[2];
	}

	// The other game streams the line, as its client does each time, until the game has done what it should.
	bool streaming(string line, Func<bool> done)
	{
		return waitFor(() => {
			send(line);
			return done();
		});
	}

	[Fact]
	public void OnlineRoom()
	{
		openRoom();
		input("click LabelUp");
		submit("Titans");
		Assert.True(waitFor(() => PhotonNetwork.inRoom && GameObject.Find("RoomLowerPrehab(Clone)") != null));
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.Equal("Titans", PhotonNetwork.room.name);

		// A member joins by the name with its player info and its character, whose marker shows its name, and leaves: its marker
		// goes, and the master's lists let go of its info.
		connectOther();
		send("JOIN Titans");
		view("ORPlayerInfo");
		servers.game.players["p11"] = new PlayerRecord { playerid = "p11", name = "Kaito" };
		string[] mine = PlayerParameters.myParam().toString().Split('/');
		send("INSTANTIATE 2001 ORPlayerInfo v:0,0,0 q:0,0,0,1");
		send("INSTANTIATE 2002 CHARA_Aki v:0,0,0 q:0,0,0,1");
		send("RPC others 2002 initialize s:" + Uri.EscapeDataString("p11/Kaito/" + string.Join("/", mine.Skip(2))));
		Func<bool> marked = () => UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.name == "M_Name" && l.text == "Kaito");
		Assert.True(waitFor(marked));
		send("LEAVE");
		Assert.True(waitFor(() => !marked() && UnityEngine.Object.FindObjectOfType<OROnlineManager>().PlayerInfo.Count == 1));

		// Another game joins, makes its player info and message peer, and is ready.
		send("JOIN Titans");
		Assert.True(waitFor(() => PhotonNetwork.room.playerCount == 2));
		send("INSTANTIATE 3001 ORPlayerInfo v:0,0,0 q:0,0,0,1");
		send("INSTANTIATE 3002 PUNMessagePeer v:0,0,0 q:0,0,0,1");
		Assert.True(streaming("SERIALIZE 3001 i:1 b:true b:false", () => UnityEngine.Object.FindObjectOfType<OROnlineManager>().IsEveryoneReady()));
		lock (Debug.logs) Assert.DoesNotContain(Debug.logs, l => l.Contains("NullReferenceException"));

		// The master starts: its stamina is spent, its peer asks the other's to spend stamina, the answer starts the match.
		input("click StartButton");
		Assert.True(waitFor(() => servers.game.players["p10"].stamina_prev_num == 20 - Mission.selectedData.Stamina));
		saw("SERIALIZE 1 " + view("PUNMessagePeer") + " ", "peer_method%3DcrStaminaDecr");
		string message = MessageEncoder.Encode(new Dictionary<string, string> { { "peer_id", "OTHER" }, { "peer_method", "mrStaminaOK" }, { "mes_id", "m0001" } });
		Assert.True(streaming("SERIALIZE 3002 s:OTHER s:" + Uri.EscapeDataString(message) + " ~", () => Application.loadedLevelName == "Main_1"));
		string match = saw("RPC 1 354 crStartGame s:").Split(' ')[4].Substring(2);
		Assert.True(waitFor(() => PhotonNetwork.inRoom));
		Assert.Equal(match, PhotonNetwork.room.name);
		Assert.True(PhotonNetwork.isMasterClient);

		// The other game follows into the match room with its player; each sees the other's player move.
		lock (got) got.Clear();
		send("LEAVE");
		send("JOIN " + match);
		Assert.Equal(12, saw("SERIALIZE 1 " + view("CHARA_Aki") + " v:").Split(' ').Length);
		send("INSTANTIATE 2003 CHARA_Aki v:0,0,0 q:0,0,0,1");
		Assert.True(waitFor(() => UnityEngine.Object.FindObjectsOfType<PlayerSync>().Length == 2));
		Assert.Equal(2, PhotonNetwork.room.playerCount);
		Transform his = UnityEngine.Object.FindObjectsOfType<PhotonView>().First(v => v.viewID == 2003).transform;
		int x = 0;
		Assert.True(waitFor(() => {
			send("SERIALIZE 2003 v:" + (++x) + ",0,5 q:0,0,0,1 b:false f:0 f:0 i:0 i:0 s:-1 i:0");
			return his.position.x > 3f;
		}));

		// The room's start timers ended with the room: the master stays in the match room.
		Engine.Run(12f);
		Assert.True(waitFor(() => PhotonNetwork.inRoom));
		Assert.Equal(match, PhotonNetwork.room.name);

		// The other game's cut on the titan's nape counts on the master: the titan falls, the mission is cleared, the other game
		// answers the master's vote to end it, and from Ranking the master goes back to the room, where the other game is told to
		// follow.
		send("INSTANTIATE 2004 PUNMessagePeer v:0,0,0 q:0,0,0,1");
		BasicEnemy titan = UnityEngine.Object.FindObjectOfType<BasicEnemy>();
		string cut = MessageEncoder.Encode(new Dictionary<string, string> { { "wn", "marker_neck" }, { "dm", "100" }, { "an", "Kaito" },
			{ "vpeer_method", "damageToSync" }, { "peer_id", "OTHER" }, { "peer_method", "vpeer_" + titan.photonView.viewID }, { "mes_id", "m0002" } });
		Assert.True(streaming("SERIALIZE 2004 s:OTHER s:" + Uri.EscapeDataString(cut) + " ~", () => titan.isDead));
		send("RPC master " + view("OnlineVotePrehab") + " voteDone s:Kaito s:true");
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Ranking", 30f));
		Assert.True(waitFor(() => servers.game.ranks.Count == 1));
		RankingTests.next("paramsWindow");
		RankingTests.next("ItemDialogPrehab(Clone)");
		input("click close");
		Engine.Run(1f);
		input("click paper_ranking/next");
		Assert.True(waitFor(() => Application.loadedLevelName == "OnlineRoom" && PhotonNetwork.inRoom));
		saw("ROOM " + match + " ", " curScn=s:OnlineRoom");
	}

	// A member of a room someone else made takes the master's mission, one of the game's own; with no stamina left it is
	// refused when it gets ready; quitting goes back to the street.
	[Fact]
	public void AMemberTakesTheMastersMissionAndIsRefusedWithoutStamina()
	{
		connectOther();
		send("CREATE Walls true true 4 missionId=i:1");
		saw("JOINED Walls 1");
		openRoom();
		servers.game.players["p10"].stamina_prev_num = 0;
		input("click LabelBottom");
		choose("LabelUp");
		submit("Walls");
		Assert.True(waitFor(() => PhotonNetwork.inRoom && GameObject.Find("RoomLowerPrehab(Clone)") != null));
		Assert.False(PhotonNetwork.isMasterClient);

		send("RPC others 3209 ChangeRoom i:2");
		Assert.True(waitFor(() => Mission.selectedData.Id == 2));
		Assert.Equal(Mission.MissionData.getDataWithMissionCode(2).MissionName, Mission.selectedData.MissionName);

		input("click StartButton");
		input("click okButton");
		Assert.True(waitFor(() => dialog("Inform") != null));
		Assert.Equal(LanguageManager.getString(37), dialog("Inform").message.text);
		Assert.False(UnityEngine.Object.FindObjectOfType<RoomLower>().IsReady);

		input("click quit");
		Assert.True(waitFor(() => Application.loadedLevelName == "Street"));
		Assert.True(waitFor(() => servers.photon.rooms["Walls"].players.Count == 1));
	}

	// Joining by a name no room has shows the join failure.
	[Fact]
	public void JoiningAMissingRoomShowsTheFailure()
	{
		openRoom();
		input("click LabelBottom");
		choose("LabelUp");
		submit("Nowhere");
		Assert.True(waitFor(() => dialog("Inform") != null));
		Assert.Equal(LanguageManager.getString(61), dialog("Inform").message.text);
		Assert.False(PhotonNetwork.inRoom);
	}

	// A random join finds no room of the room's mission (only one of another mission) and makes a room of its own.
	[Fact]
	public void RandomJoinWithNoRoomOfTheMissionMakesOne()
	{
		connectOther();
		send("CREATE Forest true true 4 missionId=i:3");
		saw("JOINED Forest 1");
		openRoom();
		input("click LabelBottom");
		choose("LabelBottom");
		Assert.True(waitFor(() => PhotonNetwork.inRoom && GameObject.Find("RoomLowerPrehab(Clone)") != null));
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.Equal(5, PhotonNetwork.room.name.Length);
		Assert.Equal(1, PhotonNetwork.room.customProperties["missionId"]);
	}
}
