/// <summary>Available server (types) for internal use.</summary>
public enum ServerConnection
{
	/// <summary>This server is where matchmaking gets done and where clients can get lists of rooms in a lobby.</summary>
	MasterServer,

	/// <summary>This server handles a specific room and clients go here to play.</summary>
	GameServer,

	/// <summary>On this server, clients can get the port number for a game server for various regions.</summary>
	NameServer
}
