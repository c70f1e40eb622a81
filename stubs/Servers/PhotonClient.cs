// A game's connection to the Photon cloud stand-in: in the lobby once connected, or a player (actor) of a room.
public class PhotonClient
{
	public MmoConnection connection;
	public bool connected;
	public PhotonRoomRecord room;
	public int actor;

	public void Send(string line)
	{
		connection.Send(line);
	}
}
