// Stand-in for Photon PUN's Room: a room of the in-memory cloud, with its players and custom properties.
using ExitGames.Client.Photon;

public class Room : RoomInfo
{
	internal int masterId;

	public Room (string name, bool visible, bool open, int maxPlayers, Hashtable properties, int players)
	{
		this.name = name;
		this.visible = visible;
		this.open = open;
		this.maxPlayers = maxPlayers;
		playerCount = players;
		propertiesListedInLobby = new string[0];
		if (properties != null) SetCustomProperties(properties);
	}

	public string[] propertiesListedInLobby { get; private set; }

	internal bool isFull { get { return maxPlayers > 0 && playerCount >= maxPlayers; } }

	// A null value removes its key, as on the Photon server.
	public void SetCustomProperties (Hashtable propertiesToSet)
	{
		foreach (var pair in propertiesToSet)
		{
			if (pair.Value == null) mProperties.Remove(pair.Key);
			else mProperties[pair.Key] = pair.Value;
		}
	}

	public void SetPropertiesListedInLobby (string[] propsListedInLobby)
	{
		propertiesListedInLobby = propsListedInLobby ?? new string[0];
	}

	internal bool Matches (Hashtable expected)
	{
		if (expected == null) return true;
		foreach (var pair in expected)
		{
			if (!Equals(mProperties[pair.Key], pair.Value)) return false;
		}
		return true;
	}
}
