// Stand-in for Photon PUN's Room: a room of the Photon cloud as this client knows it, kept up to date from the cloud. The
// client in it sends what it sets (custom properties, open, visible) to the cloud, which tells the room's other players.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

public class Room : RoomInfo
{
	internal int masterId;

	internal Room (string name)
	{
		this.name = name;
		propertiesListedInLobby = new string[0];
	}

	public string[] propertiesListedInLobby { get; private set; }

	public new bool open
	{
		get { return base.open; }
		set { base.open = value; PhotonNetwork.SetFlags(this); }
	}

	public new bool visible
	{
		get { return base.visible; }
		set { base.visible = value; PhotonNetwork.SetFlags(this); }
	}

	// A null value removes its key, as on the Photon server; only what changes goes to the cloud.
	public void SetCustomProperties (Hashtable propertiesToSet)
	{
		Hashtable changed = new Hashtable();
		foreach (var pair in propertiesToSet)
		{
			if (Equals(mProperties[pair.Key], pair.Value)) continue;
			changed[pair.Key] = pair.Value;
			if (pair.Value == null) mProperties.Remove(pair.Key);
			else mProperties[pair.Key] = pair.Value;
		}
		PhotonNetwork.SetProperties(this, changed);
	}

	public void SetPropertiesListedInLobby (string[] propsListedInLobby)
	{
		propertiesListedInLobby = propsListedInLobby ?? new string[0];
	}

	internal void Set (bool open, bool visible, int maxPlayers, int playerCount, int masterId, IEnumerable<string[]> properties)
	{
		base.open = open;
		base.visible = visible;
		this.maxPlayers = maxPlayers;
		this.playerCount = playerCount;
		this.masterId = masterId;
		mProperties.Clear();
		foreach (string[] kv in properties) mProperties[System.Uri.UnescapeDataString(kv[0])] = NetworkingPeer.Decode(kv[1]);
	}
}
