/// <summary>Used internally, to chose a method for joining / creating a room.</summary>
internal enum JoinType
{
	/// <summary>Creates a room (fails if name is existing).</summary>
	CreateGame,
	/// <summary>Joins a room (by name).</summary>
	JoinGame,
	/// <summary>Joins a random room that matches the filter.</summary>
	JoinRandomGame,
	/// <summary>
	/// Gets the value 3 from its position.
	/// </summary>
	JoinOrCreateOnDemand
}
