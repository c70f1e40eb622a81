using System.Linq;
using UnityEngine;
using Xunit;

// The game's own client on the field (MMONetwork over MMOConnecter and MMOSocket) and a second client on the
// MMO line server that sends the line commands by hand: each sees what the other makes and moves, chat and a room reach
// the other, a titan taken down in the room's game scores for the team, and leaving destroys the player's objects.
public class MMONetworkingTests : OutdoorTest
{
	[Fact]
	public void MMONetworking()
	{
		// One titan near: with two, each grabs the player out of the other's hand, again and again, until its life runs out.
		servers.mmo.titansNear = 1;
		string guildId = enterField();
		second();
		other.WriteLine("POS 3050 13150");
		Assert.True(waitFor(() => saw(bob, "RECVMAKE PlayerOf" + guildId + " CHARA_Aki " + guildId) && saw(bob, "RECVMAKE HorseOf" + guildId)));
		Assert.True(waitFor(() => saw(bob, "RECVSERIALIZE PlayerOf" + guildId + " " + guildId + " ")));
		other.WriteLine("SENDMAKE HorseOfbob Outdoor/Horse_Prefab 3060 13160 3060|0|13160,0|0|0|1");
		Assert.True(waitFor(() => MMONetwork.findByObjId("HorseOfbob") != null));
		GameObject his = MMONetwork.findByObjId("HorseOfbob");
		Assert.False(his.GetComponent<MMOObject>().isMine);
		other.WriteLine("SENDSERIALIZE HorseOfbob 3070 13170 3070|0|13170<SEP>0|0|0|1<SEP>" + new HorseState(1));
		Assert.True(waitFor(() => his.GetComponent<MMOObject>().RecvSerializeCount == 1));
		// His first sample takes his horse on from where it was made, not from the field's origin.
		Assert.True(Vector3.Distance(his.transform.position.ToFlatVector3(), new Vector3(3060, 0, 13160)) < 10f);
		input("click menu_info");
		Engine.Run(1f);
		input("click btn_map");
		Assert.True(waitFor(() => GameObject.Find("bob/Label") != null));
		Assert.Equal("Bob", label("bob/Label"));
		input("click OutdoorInfo(Clone)/close");

		input("click menu_chat");
		Engine.Run(1f);
		input("type input hello");
		input("click send");
		Assert.True(waitFor(() => saw(bob, "RECVRPC PlayerOf" + guildId + " ReceiveMessage<SEP>hello")));
		Engine.Run(1f);
		Assert.Single(Object.FindObjectsOfType<UILabel>(), l => l.name.StartsWith("message_") && l.text.EndsWith("hello"));
		input("click OutdoorChat(Clone)/close");

		input("click menu_room");
		Engine.Run(1f);
		input("click add");
		input("type create/name field");
		input("click send");
		Assert.True(waitFor(() => MMONetwork.Room != null && MMONetwork.Room.isMaster && MMONetwork.Room.mode == MMORoom.BATTLE_MODE_TAIMAN));
		other.WriteLine("REQJOINROOM " + MMONetwork.Room.id + " none 3 1400");
		Assert.True(waitFor(() => saw(bob, "RESJOINROOM SUCCEEDED") && GameObject.Find("upper_normal/start") != null));
		Assert.Equal(new[] { guildId, "bob" }, MMONetwork.Room.AllMembers.OrderBy(m => m == "bob").ToArray());
		input("click start");
		input("click okButton");
		Assert.True(waitFor(() => OutdoorGameManager.isRoomGameStarted && saw(bob, "RECVSTARTGAME ")));
		Assert.True(waitFor(() => label("ic_timer/Label").StartsWith("00:04:")));

		input("click menu_chat");
		Engine.Run(1f);
		input("type input go");
		input("click send");
		Assert.True(waitFor(() => saw(bob, "MESRECV " + guildId + " [Message]:go")));
		input("click OutdoorChat(Clone)/close");
		other.WriteLine("MESSEND " + guildId + " [Message]:hi");
		Assert.True(waitFor(() => OutdoorMessageManager.manager.GetLatestMessages(OutdoorMessageManager.MessageTag.Battle).Any(m => m.text == "Bob: hi")));

		BasicEnemy titan = EnemyManager.enemies[0];
		OutdoorResultTests.cutDown(titan);
		Assert.True(waitFor(() => MMONetwork.Room.myTeam.score == titan.titanData.score && saw(bob, "RECVADDSCORE " + titan.mmoObject.objId)));
		Assert.True(waitFor(() => !servers.mmo.things.ContainsKey(titan.mmoObject.objId) && EnemyManager.enemies.Count == servers.mmo.titansNear, 10f));

		input("click menu_info");
		Engine.Run(1f);
		input("click btn_quit");
		input("click suspend");
		input("click okButton");
		Assert.True(waitFor(() => saw(bob, "RECVDESTROY PlayerOf" + guildId) && saw(bob, "RECVDESTROY HorseOf" + guildId)));
		Assert.True(waitFor(() => Application.loadedLevelName == "Street"));
	}

	// A room that bob makes where he stands, which the player joins from the room list, ends on its time limit; the game's
	// log of its end keeps the room's first position.
	[Fact]
	public void ARoomGameEndsOnTimeAndIsLoggedWithItsPosition()
	{
		string guildId = enterField();
		second();
		other.WriteLine("POS 3050 13150");
		other.WriteLine("REQCREATEROOM TAIMAN 2 3 none quick 1 1400");
		Assert.True(waitFor(() => saw(bob, "RESCREATEROOM ")));
		input("click menu_room");
		Engine.Run(1f);
		input("click item_0");
		Engine.Run(1f);
		input("click join");
		Assert.True(waitFor(() => MMONetwork.Room != null));
		other.WriteLine("REQSTARTGAME " + MMONetwork.Room.id);
		Assert.True(waitFor(() => servers.guild.users[guildId].activities.Exists(a => a.Contains("GameEnd")), 15f));
		Assert.Contains("3050|13150", servers.guild.users[guildId].activities.Find(a => a.Contains("GameEnd")));
	}

	[Fact]
	public void AWrongVersionIsRefusedWithTheServersVersion()
	{
		servers.mmo.version = "2.1.0";
		goOut();
		Assert.True(waitFor(() => GameObject.Find("Inform(Clone)") != null, 30f));
		Assert.Equal(LanguageManager.getString(391).Replace("@@", "2.1.0"), label("Inform(Clone)/message"));
		Assert.Empty(servers.mmo.users);
		input("click okButton");
		Assert.True(waitFor(() => Application.loadedLevelName == "Street"));
	}
}
