// Stand-in for Photon PUN's PhotonNetwork: this game's client of the Photon cloud in the servers stand-in (NetworkingPeer).
// Requests go to the cloud at once; its answers and what the other players of the room send are taken between frames by
// PhotonHandler, with PUN's callbacks sent by name to every live MonoBehaviour. The cloud numbers the players of a room (actors)
// from 1 and its first player is the master; a view made by Instantiate gets the id actor * 1000 + n.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonNetwork
{
	const int MAX_VIEW_IDS = 1000;

	static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
	static NetworkingPeer peer;
	static Room mRoom;
	static int lastViewId;

	public static bool automaticallySyncScene;
	public static string gameVersion;

	public static PeerState connectionStateDetailed { get; private set; }

	// The actor number of this client in its room.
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

	/// <summary>
	/// Only the version is taken here; PUN also reads its server settings asset to reach the cloud.
	/// </summary>
	public static bool ConnectUsingSettings (string version)
	{
		if (connectionStateDetailed != PeerState.Disconnected)
		{
			Debug.LogWarning("PhotonNetwork: ConnectUsingSettings() while " + connectionStateDetailed + ".");
			return false;
		}
		gameVersion = version;
		connectionStateDetailed = PeerState.Connecting;
		PhotonHandler.Ensure();
		peer = new NetworkingPeer();
		return true;
	}

	public static void Disconnect ()
	{
		if (connectionStateDetailed == PeerState.Disconnected) return;
		peer.Close();
		Closed();
		PhotonHandler.Enqueue(() => PhotonHandler.SendMonoMessage("OnDisconnectedFromPhoton"));
	}

	public static RoomInfo[] GetRoomList ()
	{
		if (!insideLobby) return new RoomInfo[0];
		return rooms.Values.Where(r => r.visible).ToArray();
	}

	/// <summary>
	/// propsToListInLobby is ignored here.
	/// </summary>
	public static bool CreateRoom (string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (!ReadyForMatchmaking("CreateRoom")) return false;
		if (string.IsNullOrEmpty(roomName)) roomName = System.Guid.NewGuid().ToString();
		Send("CREATE", System.Uri.EscapeDataString(roomName), Flag(isVisible), Flag(isOpen), maxPlayers.ToString(), Pairs(customRoomProperties));
		return true;
	}

	/// <summary>
	/// createIfNotExists is ignored and not sent, where PUN would create the room when it is
	/// absent.
	/// </summary>
	public static bool JoinRoom (string roomName, bool createIfNotExists)
	{
		if (!ReadyForMatchmaking("JoinRoom")) return false;
		Send("JOIN", System.Uri.EscapeDataString(roomName));
		return true;
	}

	public static bool JoinRandomRoom (Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!ReadyForMatchmaking("JoinRandomRoom")) return false;
		Send("RANDOM", expectedMaxPlayers.ToString(), Pairs(expectedCustomRoomProperties));
		return true;
	}

	public static bool LeaveRoom ()
	{
		if (!inRoom)
		{
			Debug.LogWarning("PhotonNetwork: LeaveRoom() outside a room.");
			return false;
		}
		connectionStateDetailed = PeerState.Leaving;
		Send("LEAVE");
		return true;
	}

	public static GameObject Instantiate (string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		if (!inRoom)
		{
			Debug.LogError("PhotonNetwork: Instantiate(" + prefabName + ") outside a room.");
			return null;
		}
		// The count only rises here, so freed ids are not reused as PUN's allocator does.
		int viewId = localPlayerId * MAX_VIEW_IDS + (++lastViewId);
		Send("INSTANTIATE", viewId.ToString(), System.Uri.EscapeDataString(prefabName), NetworkingPeer.Encode(position), NetworkingPeer.Encode(rotation));
		return Make(prefabName, position, rotation, localPlayerId, viewId);
	}

	/// <summary>
	/// The object is removed for everyone, whoever owns it; PUN refuses unless this client owns it
	/// or is the master.
	/// </summary>
	public static void Destroy (GameObject go)
	{
		if (go == null) return;
		if (inRoom && go.GetComponent<PhotonView>() != null) Send("DESTROY", go.GetComponent<PhotonView>().viewID.ToString());
		Object.Destroy(go);
	}

	// All runs the RPC here at once and sends it to the others; MasterClient runs it here when this client is the master.
	internal static void RPC (PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		if (target == PhotonTargets.All || (target == PhotonTargets.MasterClient && isMasterClient)) Execute(view.viewID, methodName, parameters);
		if (target == PhotonTargets.MasterClient && isMasterClient) return;
		Send("RPC", target == PhotonTargets.MasterClient ? "master" : "others", view.viewID.ToString(), methodName, string.Join(" ", parameters.Select(NetworkingPeer.Encode)));
	}

	internal static void SetProperties (Room r, Hashtable properties)
	{
		if (r == mRoom && inRoom && properties.Count > 0) Send("PROPS", Pairs(properties));
	}

	internal static void SetFlags (Room r)
	{
		if (r == mRoom && inRoom) Send("FLAGS", Flag(r.open), Flag(r.visible));
	}

	// PUN's scene sync: while automaticallySyncScene is on, the level the master loads is the room's "curScn", and the others
	// load it when it comes, or when they join.
	internal static void SetLevelInPropsIfSynced (string level)
	{
		if (automaticallySyncScene && isMasterClient) mRoom.SetCustomProperties(new Hashtable { { "curScn", level } });
	}

	static void LoadLevelIfSynced ()
	{
		if (!automaticallySyncScene || !isNonMasterClientInRoom) return;
		string level = mRoom.customProperties["curScn"] as string;
		if (level != null && level != Application.loadedLevelName) Application.LoadLevel(level);
	}

	// This client's views (a scene view is the master's) write their state for the others.
	internal static void SerializeViews ()
	{
		// Each owned view is sent on every call, with no check against the last data sent, unlike
		// PUN's on-change views.
		foreach (PhotonView view in Object.FindObjectsOfType<PhotonView>())
		{
			if (!view.isMine || !view.started || view.viewID == 0) continue;
			PhotonStream stream = new PhotonStream(true, null);
			view.Serialize(stream);
			if (stream.Count > 0) Send("SERIALIZE", view.viewID.ToString(), string.Join(" ", stream.ToArray().Select(NetworkingPeer.Encode)));
		}
	}

	// What has come from the cloud since the last frame.
	internal static void Dispatch ()
	{
		string line;
		while (peer != null && peer.incoming.TryDequeue(out line)) Receive(line.Split(' '));
	}

	static void Receive (string[] p)
	{
		switch (p[0])
		{
			case "CONNECTED":
				Callback(PeerState.ConnectedToMaster, "OnConnectedToPhoton");
				break;
			case "LOBBY":
				Callback(PeerState.JoinedLobby, "OnJoinedLobby");
				break;
			case "ROOM":
				string name = System.Uri.UnescapeDataString(p[1]);
				if (!rooms.ContainsKey(name)) rooms[name] = new Room(name);
				rooms[name].Set(p[2] == "true", p[3] == "true", int.Parse(p[4]), int.Parse(p[5]), int.Parse(p[6]), p.Skip(7).Select(kv => kv.Split('=')));
				if (rooms[name] == mRoom) LoadLevelIfSynced();
				break;
			case "GONE":
				rooms.Remove(System.Uri.UnescapeDataString(p[1]));
				break;
			case "JOINED":
				mRoom = rooms[System.Uri.UnescapeDataString(p[1])];
				localPlayerId = int.Parse(p[2]);
				if (p[3] == "true") Callback(PeerState.Joined, "OnCreatedRoom");
				Callback(PeerState.Joined, "OnJoinedRoom");
				LoadLevelIfSynced();
				break;
			case "FAILED":
				Callback(PeerState.JoinedLobby, p[1] == "create" ? "OnPhotonCreateRoomFailed" : p[1] == "join" ? "OnPhotonJoinRoomFailed" : "OnPhotonRandomJoinFailed");
				break;
			case "LEFT":
				mRoom = null;
				rooms.Clear();
				Callback(PeerState.ConnectedToMaster, "OnLeftRoom");
				break;
			case "INSTANTIATE":
				Make(System.Uri.UnescapeDataString(p[3]), (Vector3)NetworkingPeer.Decode(p[4]), (Quaternion)NetworkingPeer.Decode(p[5]), int.Parse(p[1]), int.Parse(p[2]));
				break;
			case "DESTROY":
				foreach (PhotonView view in Views(int.Parse(p[1]))) Object.Destroy(view.gameObject);
				break;
			case "RPC":
				Execute(int.Parse(p[2]), p[3], p.Skip(4).Select(NetworkingPeer.Decode).ToArray());
				break;
			case "SERIALIZE":
				object[] values = p.Skip(3).Select(NetworkingPeer.Decode).ToArray();
				foreach (PhotonView view in Views(int.Parse(p[2]))) if (view.started) view.Serialize(new PhotonStream(false, values));
				break;
			case "CLOSED":
				bool failed = connectionStateDetailed == PeerState.Connecting;
				Closed();
				PhotonHandler.SendMonoMessage(failed ? "OnFailedToConnectToPhoton" : "OnDisconnectedFromPhoton");
				break;
		}
	}

	static void Callback (PeerState state, string methodName)
	{
		connectionStateDetailed = state;
		PhotonHandler.SendMonoMessage(methodName);
	}

	static void Closed ()
	{
		peer = null;
		mRoom = null;
		rooms.Clear();
		connectionStateDetailed = PeerState.Disconnected;
	}

	static GameObject Make (string prefabName, Vector3 position, Quaternion rotation, int owner, int viewId)
	{
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("PhotonNetwork: no prefab " + prefabName + " in Resources.");
			return null;
		}
		GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
		PhotonView view = go.GetComponent<PhotonView>();
		if (view == null) view = go.AddComponent<PhotonView>();
		view.ownerId = owner;
		view.viewID = viewId;
		return go;
	}

	static IEnumerable<PhotonView> Views (int viewId)
	{
		return Object.FindObjectsOfType<PhotonView>().Where(v => v.viewID == viewId);
	}

	// Runs the [RPC] method of that name on the objects here that hold the view.
	static void Execute (int viewId, string methodName, object[] parameters)
	{
		foreach (PhotonView view in Views(viewId))
		{
			PhotonMessageInfo info = new PhotonMessageInfo(Time.time, view);
			foreach (MonoBehaviour mb in view.gameObject.GetComponents<MonoBehaviour>())
			{
				PhotonHandler.Call(mb, methodName, parameters, info, true);
			}
		}
	}

	static bool ReadyForMatchmaking (string what)
	{
		if (connectedAndReady && !inRoom)
		{
			connectionStateDetailed = PeerState.Joining;
			return true;
		}
		Debug.LogError("PhotonNetwork: " + what + "() needs a connection outside a room, not " + connectionStateDetailed + ".");
		return false;
	}

	static void Send (string command, params string[] args)
	{
		peer.Send(string.Join(" ", new[] { command }.Concat(args.Where(a => a != string.Empty))));
	}

	static string Flag (bool value)
	{
		return value ? "true" : "false";
	}

	static string Pairs (Hashtable properties)
	{
		return properties == null ? string.Empty : string.Join(" ", properties.Select(kv => System.Uri.EscapeDataString(kv.Key.ToString()) + "=" + NetworkingPeer.Encode(kv.Value)));
	}
}
