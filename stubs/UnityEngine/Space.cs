// Stand-in for UnityEngine.Space (Unity 4.x engine).
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
