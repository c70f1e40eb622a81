// Stand-in for UnityEngine.GUIElement (Unity 4.x engine).
namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
	}
}
