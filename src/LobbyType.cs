/// <summary>Lobby types available in Photon with their internal values.</summary>
public enum LobbyType : byte
{
	/// <summary>Use this for matchmaking that doesn't involve SQL-filtering.</summary>
	Default = 1,

	/// <summary>Use this for matchmakign that involves SQL-filtering of rooms.</summary>
	SqlLobby = 2
}
