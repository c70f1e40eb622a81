/// <summary>
/// Animations that the story forces on a titan.
/// </summary>
public class HeroState {

	public static class FixedAnimation {
		/// <summary>
		/// The titan held in place: "PainLocked" in EnemyState.animNames.
		/// </summary>
		public const int LOCK_LOCOMOTION = 15;
	}
}
