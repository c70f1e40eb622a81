// assign a number for each item
public enum MatchmakingMode : byte
{
	/// <summary>
	/// Byte-backed with explicit values 0 to 2.
	/// </summary>
	FillRoom = 0,
	SerialMatching = 1,
	RandomMatching = 2
}
