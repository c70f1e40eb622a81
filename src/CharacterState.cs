/// <summary>
/// Declaration of a character state.
/// </summary>
public enum CharacterState
{
	/// <summary>
	/// Values are explicit, so reordering members does not change their numbers.
	/// </summary>
	Idle = 0,
	Walking = 1,
	Trotting = 2,
	Running = 3,
	Jumping = 4,
};
