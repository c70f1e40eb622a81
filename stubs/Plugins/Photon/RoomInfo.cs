// Stand-in for Photon PUN's RoomInfo: a room as the lobby lists it.
using ExitGames.Client.Photon;

public class RoomInfo
{
	protected Hashtable mProperties = new Hashtable();

	public string name { get; internal set; }
	public Hashtable customProperties { get { return mProperties; } }
	public int maxPlayers { get; internal set; }
	public int playerCount { get; internal set; }
	public bool open { get; internal set; }
	public bool visible { get; internal set; }
}
