// Stand-in for UnityEngine.RuntimeAnimatorController (Unity 4.x engine): a blank animation controller.
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}
}
