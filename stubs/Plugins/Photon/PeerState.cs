// Stand-in for Photon PUN's PeerState: the detailed connection state of the local client.
public enum PeerState
{
	Disconnected,
	Connecting,
	ConnectedToMaster,
	JoinedLobby,
	Joining,
	Joined,
	Leaving
}
