// Stand-in for UnityEngine.WaitForSeconds (Unity 4.x engine): a coroutine waits this long in game time.
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
