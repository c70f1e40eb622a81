// Stand-in for UnityEngine.WaitForFixedUpdate (Unity 4.x engine): a coroutine resumes after the next FixedUpdate.
namespace UnityEngine
{
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
