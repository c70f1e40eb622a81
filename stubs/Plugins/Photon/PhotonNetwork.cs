// Stand-in for Photon PUN's PhotonNetwork: one local client and an in-memory cloud of rooms.
// Requests are answered a frame later through PhotonHandler, with PUN's callbacks sent by name to every live MonoBehaviour.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonNetwork
{
	const int MAX_VIEW_IDS = 1000;

	static readonly Dictionary<string, Room> cloud = new Dictionary<string, Room>();
	static Room mRoom;
	static int lastViewId;

	public static bool automaticallySyncScene;
	public static string gameVersion;

	public static PeerState connectionStateDetailed { get; private set; }

	// The player id of this client in its room: 1 for the room's creator, the next free number for a joiner.
	public static int localPlayerId { get; private set; }

	public static bool connected
	{
		get { return connectionStateDetailed != PeerState.Disconnected && connectionStateDetailed != PeerState.Connecting; }
	}

	public static bool connectedAndReady
	{
		get
		{
			return connectionStateDetailed == PeerState.ConnectedToMaster || connectionStateDetailed == PeerState.JoinedLobby
				|| connectionStateDetailed == PeerState.Joined;
		}
	}

	public static bool insideLobby { get { return connectionStateDetailed == PeerState.JoinedLobby; } }
	public static bool inRoom { get { return connectionStateDetailed == PeerState.Joined; } }
	public static Room room { get { return inRoom ? mRoom : null; } }
	public static bool isMasterClient { get { return inRoom && mRoom.masterId == localPlayerId; } }
	public static bool isNonMasterClientInRoom { get { return inRoom && !isMasterClient; } }

	public static bool ConnectUsingSettings (string version)
	{
		if (connectionStateDetailed != PeerState.Disconnected)
		{
			Debug.LogWarning("PhotonNetwork: ConnectUsingSettings() while " + connectionStateDetailed + ".");
			return false;
		}
		gameVersion = version;
		connectionStateDetailed = PeerState.Connecting;
		PhotonHandler.Enqueue(() => {
			if (connectionStateDetailed != PeerState.Connecting) return;
			connectionStateDetailed = PeerState.ConnectedToMaster;
			PhotonHandler.SendMonoMessage("OnConnectedToPhoton");
			connectionStateDetailed = PeerState.JoinedLobby;
			PhotonHandler.SendMonoMessage("OnJoinedLobby");
		});
		return true;
	}

	public static void Disconnect ()
	{
		if (connectionStateDetailed == PeerState.Disconnected) return;
		LeaveCloudRoom();
		connectionStateDetailed = PeerState.Disconnected;
		PhotonHandler.Enqueue(() => PhotonHandler.SendMonoMessage("OnDisconnectedFromPhoton"));
	}

	public static RoomInfo[] GetRoomList ()
	{
		if (!insideLobby) return new RoomInfo[0];
		return cloud.Values.Where(r => r.visible).ToArray();
	}

	public static bool CreateRoom (string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (!ReadyForMatchmaking("CreateRoom")) return false;
		if (string.IsNullOrEmpty(roomName)) roomName = System.Guid.NewGuid().ToString();
		connectionStateDetailed = PeerState.Joining;
		PhotonHandler.Enqueue(() => {
			if (connectionStateDetailed != PeerState.Joining) return;
			if (cloud.ContainsKey(roomName))
			{
				connectionStateDetailed = PeerState.JoinedLobby;
				PhotonHandler.SendMonoMessage("OnPhotonCreateRoomFailed");
				return;
			}
			Room r = new Room(roomName, isVisible, isOpen, maxPlayers, customRoomProperties, 0);
			r.SetPropertiesListedInLobby(propsToListInLobby);
			cloud[roomName] = r;
			Enter(r);
			PhotonHandler.SendMonoMessage("OnCreatedRoom");
			PhotonHandler.SendMonoMessage("OnJoinedRoom");
		});
		return true;
	}

	public static bool JoinRoom (string roomName, bool createIfNotExists)
	{
		if (!ReadyForMatchmaking("JoinRoom")) return false;
		connectionStateDetailed = PeerState.Joining;
		PhotonHandler.Enqueue(() => {
			if (connectionStateDetailed != PeerState.Joining) return;
			Room r;
			if (!cloud.TryGetValue(roomName, out r) && createIfNotExists)
			{
				connectionStateDetailed = PeerState.JoinedLobby;
				CreateRoom(roomName, true, true, 0, null, null);
				return;
			}
			if (r == null || !r.open || r.isFull)
			{
				connectionStateDetailed = PeerState.JoinedLobby;
				PhotonHandler.SendMonoMessage("OnPhotonJoinRoomFailed");
				return;
			}
			Enter(r);
			PhotonHandler.SendMonoMessage("OnJoinedRoom");
		});
		return true;
	}

	public static bool JoinRandomRoom (Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!ReadyForMatchmaking("JoinRandomRoom")) return false;
		connectionStateDetailed = PeerState.Joining;
		PhotonHandler.Enqueue(() => {
			if (connectionStateDetailed != PeerState.Joining) return;
			Room r = cloud.Values.FirstOrDefault(c => c.open && c.visible && !c.isFull
				&& (expectedMaxPlayers == 0 || c.maxPlayers == expectedMaxPlayers) && c.Matches(expectedCustomRoomProperties));
			if (r == null)
			{
				connectionStateDetailed = PeerState.JoinedLobby;
				PhotonHandler.SendMonoMessage("OnPhotonRandomJoinFailed");
				return;
			}
			Enter(r);
			PhotonHandler.SendMonoMessage("OnJoinedRoom");
		});
		return true;
	}

	public static bool LeaveRoom ()
	{
		if (!inRoom)
		{
			Debug.LogWarning("PhotonNetwork: LeaveRoom() outside a room.");
			return false;
		}
		LeaveCloudRoom();
		connectionStateDetailed = PeerState.Leaving;
		PhotonHandler.Enqueue(() => {
			if (connectionStateDetailed != PeerState.Leaving) return;
			connectionStateDetailed = PeerState.JoinedLobby;
			PhotonHandler.SendMonoMessage("OnLeftRoom");
			PhotonHandler.SendMonoMessage("OnJoinedLobby");
		});
		return true;
	}

	public static GameObject Instantiate (string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		if (!inRoom)
		{
			Debug.LogError("PhotonNetwork: Instantiate(" + prefabName + ") outside a room.");
			return null;
		}
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("PhotonNetwork: no prefab " + prefabName + " in Resources.");
			return null;
		}
		GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
		PhotonView view = go.GetComponent<PhotonView>();
		if (view == null) view = go.AddComponent<PhotonView>();
		view.ownerId = localPlayerId;
		view.viewID = localPlayerId * MAX_VIEW_IDS + (++lastViewId);
		return go;
	}

	public static void Destroy (GameObject go)
	{
		if (go != null) Object.Destroy(go);
	}

	// For tests: a room that other clients made and are in.
	public static Room AddCloudRoom (string roomName, int maxPlayers, Hashtable customRoomProperties, int playerCount)
	{
		Room r = new Room(roomName, true, true, maxPlayers, customRoomProperties, playerCount);
		r.masterId = 1;
		cloud[roomName] = r;
		return r;
	}

	// For tests: another client joins the room of that name.
	public static void AddCloudPlayer (string roomName)
	{
		cloud[roomName].playerCount++;
	}

	// For tests: an empty cloud and a disconnected client, as at the start of the program.
	public static void ResetCloud ()
	{
		cloud.Clear();
		mRoom = null;
		lastViewId = 0;
		localPlayerId = 0;
		automaticallySyncScene = false;
		connectionStateDetailed = PeerState.Disconnected;
		PhotonHandler.Clear();
	}

	static bool ReadyForMatchmaking (string what)
	{
		if (connectedAndReady && !inRoom) return true;
		Debug.LogError("PhotonNetwork: " + what + "() needs a connection outside a room, not " + connectionStateDetailed + ".");
		return false;
	}

	static void Enter (Room r)
	{
		r.playerCount++;
		localPlayerId = r.playerCount;
		if (r.playerCount == 1) r.masterId = localPlayerId;
		mRoom = r;
		connectionStateDetailed = PeerState.Joined;
	}

	static void LeaveCloudRoom ()
	{
		if (mRoom == null) return;
		mRoom.playerCount--;
		if (mRoom.playerCount <= 0) cloud.Remove(mRoom.name);
		mRoom = null;
	}
}
