using System.Linq;
using UnityEngine;
using Xunit;

// Job 28: two clients on the MMO line server: the game's own (MMONetwork over MMOConnecter and MMOSocket) and a second
// MMOSocket that sends the line commands by hand.
public class MMONetworkingTests : OutdoorTest
{
	[Fact]
	public void TwoClientsSeeEachOthersMakePositionsRpcsChatRoomsAndScores()
	{
		connectTwo();
		other.Send("POS 5 6");

		GameObject mine = null;
		MMONetwork.Instantiate("Outdoor/Horse_Prefab", new Vector3(1, 0, 2), Quaternion.identity, "HorseOfalice", g => mine = g);
		Assert.True(waitFor(() => mine != null && saw(bob, "RECVMAKE HorseOfalice Outdoor/Horse_Prefab alice 1|0|2,")));
		Assert.True(mine.GetComponent<MMOObject>().isMine);
		other.Send("SENDMAKE HorseOfbob Outdoor/Horse_Prefab 10 20 10|0|20,0|0|0|1");
		Assert.True(waitFor(() => MMONetwork.findByObjId("HorseOfbob") != null));
		GameObject his = MMONetwork.findByObjId("HorseOfbob");
		Assert.False(his.GetComponent<MMOObject>().isMine);
		Assert.Equal(new Vector3(10, 0, 20), his.transform.position);

		Assert.True(waitFor(() => saw(bob, "RECVSERIALIZE HorseOfalice alice 1|0|2<SEP>")));
		other.Send("SENDSERIALIZE HorseOfbob 30 40 30|0|40<SEP>0|0|0|1<SEP>" + new HorseState(1));
		Assert.True(waitFor(() => his.GetComponent<MMOObject>().RecvSerializeCount == 1));
		ListX<MMONetwork.MMOUser> users = null;
		MMONetwork.GetAllUsersList(list => users = list);
		Assert.True(waitFor(() => users != null));
		Assert.Equal(new Vector2(5, 6), users.Find(u => u.id == "bob").position);

		other.Send("SENDRPC HorseOfalice DeathMMO");
		Assert.True(waitFor(() => !mine.activeSelf));

		OutdoorMessageManager messages = messageLog();
		other.Send("MESSEND alice [Message]:hello");
		Assert.True(waitFor(() => messages.GetLatestMessages(OutdoorMessageManager.MessageTag.Battle).Count == 1));
		Assert.Equal("Bob: hello", messages.GetLatestMessages(OutdoorMessageManager.MessageTag.Battle)[0].text);
		MMONetwork.SendMessage("bob", MMONetwork.MESSAGE_TAG_MESSAGE + "hi");
		Assert.True(waitFor(() => saw(bob, "MESRECV alice [Message]:hi")));

		bool created = false;
		MMONetwork.ReqCreateRoom(MMORoom.BATTLE_MODE_FREE, 4, 60, "field", () => created = true);
		Assert.True(waitFor(() => created));
		Assert.True(MMONetwork.Room.isMaster);
		MMORoom before = null;
		MMONetwork.RoomStatusChangedDelegate = old => before = old;
		other.Send("REQJOINROOM " + MMONetwork.Room.id + " none 3 1400");
		Assert.True(waitFor(() => before != null && saw(bob, "RESJOINROOM SUCCEEDED 1 ")));
		Assert.Equal(new[] { "alice", "bob" }, MMONetwork.Room.AllMembers.ToArray());
		bool started = false, told = false;
		MMONetwork.RoomGameStartDelegate = () => told = true;
		MMONetwork.SendStartGame(() => started = true);
		Assert.True(waitFor(() => started && told && saw(bob, "RECVSTARTGAME ")));
		int left = -1;
		MMONetwork.ReqTimeLimit(MMONetwork.Room.id, (id, time) => left = time);
		Assert.True(waitFor(() => left >= 0));
		Assert.InRange(left, 55, 60);

		servers.mmo.MakeTitan(new MmoTitanRecord { id = "titan1", prefabPath = "kyojin_richard", level = 3, levelBand = 5, name = "巨人", englishName = "Titan", score = 120 }, 10, 20);
		MMOScore down = null;
		MMONetwork.RoomTitanDownDelegate = score => down = score;
		other.Send("SENDADDSCORE " + MMONetwork.Room.id + " titan1 1");
		Assert.True(waitFor(() => down != null));
		Assert.Equal("bob", down.userId);
		Assert.Equal(120, MMONetwork.Room.myTeam.score);

		MMONetwork.SendDestroy(mine.GetComponent<MMOObject>());
		Assert.True(waitFor(() => MMONetwork.findByObjId("HorseOfalice") == null && saw(bob, "RECVDESTROY HorseOfalice")));
	}

	[Fact]
	public void AWrongVersionIsRefusedWithTheServersVersion()
	{
		me("alice", "Alice");
		servers.mmo.version = "2.1.0";
		string refused = null;
		MMONetwork.Connect("alice", null, null, version => refused = version);
		Assert.True(waitFor(() => refused != null));
		Assert.Equal("2.1.0", refused);
		Assert.False(MMONetwork.isReady);
		string count = null;
		MTPClient.Request("USERCOUNT").then(c => { count = c; });
		Assert.True(waitFor(() => count != null));
		Assert.Equal("0", count);
	}
}
