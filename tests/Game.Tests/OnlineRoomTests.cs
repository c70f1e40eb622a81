using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 10: the online co-op room over the Photon stand-in, from the lobby's choices to the mission scene.
public class OnlineRoomTests : ServersTest, IDisposable
{
	GameObject scene;

	public OnlineRoomTests()
	{
		PhotonNetwork.ResetCloud();
	}

	// The Photon client and the game's online flags outlive the engine's reset: the next test starts offline.
	void IDisposable.Dispose()
	{
		PhotonNetwork.ResetCloud();
		Mission.isOnlineMode = false;
		OnlineManager.isMMOMode = true;
		servers.Stop();
		Dispose();
	}

	static GameObject[] children(GameObject parent, string prefix)
	{
		return Enumerable.Range(0, 4).Select(i => parent.transform.Find(prefix + i)).Where(t => t != null).Select(t => t.gameObject).ToArray();
	}

	// The quest chosen in mission select, and the room scene as its loader builds it with the scene's array fields.
	ORManager openRoom()
	{
		player("p10", "Eren");
		SecurePrefs.SetString(GuildAccount.KEY_ACCOUNT_OBJ, "{\"id\":\"p10\",\"name\":\"Eren\",\"itemEquipped\":[],\"itemAll\":[]}");
		Mission.selectedData = Mission.MissionData.getDataWithMissionCode(2);
		scene = (GameObject)Resources.Load("Scenes/OnlineRoom");
		Engine.RegisterScene("Street", _ => { });
		Engine.RegisterScene("OnlineRoom", _ => {
			ORManager prefabs = scene.transform.Find("scene/ORManager").GetComponent<ORManager>();
			RoomLower lower = scene.transform.Find("RoomLowerPrehab").GetComponent<RoomLower>();
			lower.PhotonView = lower.GetComponent<PhotonView>();
			lower.SpinCircles = new[] { "spin_0", "spin_1", "spin_2" }.Select(n => lower.transform.Find(n).gameObject).ToArray();
			lower.DialogPrehab = (GameObject)Resources.Load("SimpleDialog/Inform");
			lower.TwoDialogPrehab = (GameObject)Resources.Load("SimpleDialog/Question");
			ShortStatus status = scene.transform.Find("ShortStatusPrehab").GetComponent<ShortStatus>();
			status.Labels = children(status.gameObject, "label_");
			status.Backgrounds = children(status.gameObject, "back_");
			GameObject room = (GameObject)UnityEngine.Object.Instantiate(scene.transform.Find("scene").gameObject);
			ORManager manager = room.transform.Find("ORManager").GetComponent<ORManager>();
			manager.PhotonView = manager.GetComponent<PhotonView>();
			manager.DialogPrehab = (GameObject)Resources.Load("SimpleDialog/Inform");
			room.transform.Find("ORCharaManager").GetComponent<ORCharaManager>().PlayerPos = children(room.transform.Find("ORCharaManager").gameObject, "pos_");
			room.transform.Find("OROnlineManager").GetComponent<OROnlineManager>().InformDialogPrehab = manager.DialogPrehab;
		});
		Application.LoadLevel("OnlineRoom");
		Assert.True(Engine.RunUntil(() => PhotonNetwork.insideLobby && GameObject.Find("Choices2Prehab(Clone)") != null, 30f));
		return ORManager.manager;
	}

	static Choices2 choices()
	{
		return UnityEngine.Object.FindObjectsOfType<Choices2>().Last();
	}

	static void submit(string text)
	{
		InputForm form = UnityEngine.Object.FindObjectsOfType<InputForm>().Last();
		form.transform.Find("Input").GetComponent<UIInput>().value = text;
		form.OnClickSubmit();
	}

	static SimpleDialog dialog(string name)
	{
		return GameObject.Find(name + "(Clone)")?.GetComponent<SimpleDialog>();
	}

	// An object of another client, as this client's copy of it receives what that client writes.
	static void fromOther(string prefab, int owner, params object[] written)
	{
		GameObject remote = UnityEngine.Object.Instantiate(Resources.Load(prefab)) as GameObject;
		remote.GetComponent<PhotonView>().ownerId = owner;
		Engine.Step();
		foreach (MonoBehaviour mb in remote.GetComponents<MonoBehaviour>()) {
			mb.GetType().GetMethod("OnPhotonSerializeView")?.Invoke(mb, new object[] { new PhotonStream(false, written), null });
		}
	}

	// The message peer of another client: its peer id, the message it sends and its replies.
	static void fromPeer(int owner, string peerId, string method, string replies = null)
	{
		string message = MessageEncoder.Encode(new Dictionary<string, string> { { "peer_id", peerId }, { "peer_method", method }, { "mes_id", "m000" + owner } });
		fromOther("PUNMessagePeer", owner, peerId, message, replies);
	}

	[Fact]
	public void OnlineRoom()
	{
		servers.game.quests.Add(new QuestRecord { id = 110, stamina = 5, name = "Wall Rose", stageNo = 3, rewardItems = "1:2", titanNum = 2,
			gameData = ((TextAsset)Resources.Load("mission_3_ja")).text.Split(',')[17], story = ((TextAsset)Resources.Load("mission_3_ja")).text.Split(',')[18],
			start = DateTime.Now.AddDays(-1), end = DateTime.Now.AddDays(1) });
		ORManager manager = openRoom();
		choices().OnClickUp();
		submit("Titans");
		Assert.True(Engine.RunUntil(() => PhotonNetwork.inRoom && UnityEngine.Object.FindObjectOfType<ORPlayerInfo>() != null, 30f));
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.Equal("Titans", PhotonNetwork.room.name);
		Assert.True(PUNMessagePeer.peer.IsMasterPeer);
		Assert.True(UnityEngine.Object.FindObjectOfType<ORPlayerInfo>().IsMine);

		// The master's quest choice, as mission select sends it to the room.
		manager.PhotonView.RPC("ChangeRoom", PhotonTargets.All, 110);
		Assert.True(waitFor(() => Mission.selectedData.Id == 110, 30f));
		Assert.Equal("Wall Rose", Mission.selectedData.MissionName);

		// Quitting the room disconnects and goes back to the street.
		GameObject.Find("RoomUpperPrehab(Clone)").GetComponent<RoomUpper>().OnClickQuit();
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Street", 30f));

		// A member of a room someone else made, with no stamina left: getting ready is refused.
		servers.game.players["p10"].stamina_prev_num = 0;
		PhotonNetwork.ResetCloud();
		PhotonNetwork.AddCloudRoom("Walls", 4, new RoomProperty(Mission.selectedData).CustomRoomProperties, 1);
		Application.LoadLevel("OnlineRoom");
		Assert.True(Engine.RunUntil(() => PhotonNetwork.insideLobby && GameObject.Find("Choices2Prehab(Clone)") != null, 30f));
		choices().OnClickBottom();
		choices().OnClickUp();
		submit("Walls");
		Assert.True(Engine.RunUntil(() => PhotonNetwork.inRoom && PUNMessagePeer.peer != null, 30f));
		Assert.False(PhotonNetwork.isMasterClient);
		RoomLower lower = UnityEngine.Object.FindObjectOfType<RoomLower>();
		lower.SendMessage("OnClickStart");
		dialog("Question").okButton.OnClick();
		Assert.True(waitFor(() => dialog("Inform") != null, 30f));
		Assert.Equal(LanguageManager.getString(37), dialog("Inform").message.text);
		Assert.False(lower.IsReady);
		dialog("Inform").okButton.OnClick();

		servers.game.players["p10"].stamina_prev_num = 20;
		lower.SendMessage("OnClickStart");
		UnityEngine.Object.FindObjectsOfType<SimpleDialog>().Last().okButton.OnClick();
		Assert.True(waitFor(() => lower.IsReady, 30f));

		// The master starts: its peer asks each member to spend stamina, this member's peer answers once it is spent.
		fromPeer(1, "MASTER", "crStaminaDecr");
		Assert.True(waitFor(() => servers.game.players["p10"].stamina_prev_num == 15, 30f));
		Assert.True(waitFor(() => PUNMessagePeer.peer.DEBUG_Sending != null && PUNMessagePeer.peer.DEBUG_Sending.Contains("mrStaminaOK"), 30f));

		// The master's start reaches this member, which leaves and loads the mission, then joins the master's new room.
		bool loaded = false;
		Engine.RegisterScene("Main_", _ => {
			UnityEngine.Object.Instantiate(scene.transform.Find("online").gameObject);
			loaded = true;
		});
		PhotonNetwork.AddCloudRoom("abcde", 4, new RoomProperty(Mission.selectedData).CustomRoomProperties, 1);
		lower.PhotonView.RPC("crStartGame", PhotonTargets.All, "abcde");
		Assert.True(Engine.RunUntil(() => loaded, 30f));
		Assert.Equal("Main_3", Application.loadedLevelName);
		Assert.True(Engine.RunUntil(() => PhotonNetwork.inRoom, 30f));
		Assert.Equal("abcde", PhotonNetwork.room.name);
		Assert.Equal(2, PhotonNetwork.room.playerCount);
	}

	// Joining by a name no room has shows the join failure.
	[Fact]
	public void JoiningAMissingRoomShowsTheFailure()
	{
		openRoom();
		choices().OnClickBottom();
		choices().OnClickUp();
		submit("Nowhere");
		Assert.True(Engine.RunUntil(() => dialog("Inform") != null, 30f));
		Assert.Equal(LanguageManager.getString(61), dialog("Inform").message.text);
		Assert.False(PhotonNetwork.inRoom);
	}

	// A random join finds no room of the chosen mission (only one of another mission) and makes a room of its own.
	[Fact]
	public void RandomJoinWithNoRoomOfTheMissionMakesOne()
	{
		PhotonNetwork.AddCloudRoom("Forest", 4, new RoomProperty(Mission.MissionData.getDataWithMissionCode(3)).CustomRoomProperties, 1);
		openRoom();
		choices().OnClickBottom();
		choices().OnClickBottom();
		Assert.True(Engine.RunUntil(() => PhotonNetwork.inRoom && PUNMessagePeer.peer != null, 30f));
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.Equal(5, PhotonNetwork.room.name.Length);
		Assert.Equal(2, PhotonNetwork.room.customProperties["missionId"]);
	}

	// The master starts when every member is ready: it spends its own stamina, asks each member's peer to spend theirs,
	// and only on the member's answer leaves for the mission, where it makes the match's room.
	[Fact]
	public void MasterStartsOnceEveryMemberHasSpentStamina()
	{
		openRoom();
		choices().OnClickUp();
		submit("Titans");
		Assert.True(Engine.RunUntil(() => PhotonNetwork.inRoom && PUNMessagePeer.peer != null, 30f));
		PhotonNetwork.AddCloudPlayer("Titans");
		fromOther("ORPlayerInfo", 2, 1, true, false);
		RoomLower lower = UnityEngine.Object.FindObjectOfType<RoomLower>();
		Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<OROnlineManager>().IsEveryoneReady(), 30f));

		lower.SendMessage("OnClickStart");
		int stamina = Mission.selectedData.Stamina;
		Assert.True(waitFor(() => servers.game.players["p10"].stamina_prev_num == 20 - stamina, 30f));
		Assert.True(Engine.RunUntil(() => PUNMessagePeer.peer.DEBUG_Sending != null && PUNMessagePeer.peer.DEBUG_Sending.Contains("crStaminaDecr"), 30f));
		Assert.Equal("OnlineRoom", Application.loadedLevelName);

		bool loaded = false;
		Engine.RegisterScene("Main_", _ => {
			UnityEngine.Object.Instantiate(scene.transform.Find("online").gameObject);
			loaded = true;
		});
		string sent = MessageEncoder.Decode(PUNMessagePeer.peer.DEBUG_Sending)["mes_id"];
		fromPeer(2, "MEMBER", "mrStaminaOK", MessageEncoder.Encode(new Dictionary<string, string> { { PUNMessagePeer.peer.PeerId, sent } }));
		Assert.True(waitFor(() => loaded, 30f));
		Assert.Equal("Main_" + Mission.selectedData.stageNo, Application.loadedLevelName);
		Assert.True(Engine.RunUntil(() => PhotonNetwork.inRoom, 30f));
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.Equal(OnlineManager.roomName, PhotonNetwork.room.name);
		Assert.Equal(2, OnlineManager.roomMemberNum);
	}
}
