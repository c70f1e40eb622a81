// Stand-in for UnityEngine.YieldInstruction (Unity 4.x engine): what a coroutine may yield to wait.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
