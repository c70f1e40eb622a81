// Stand-in for UnityEngine.SendMessageOptions (Unity 4.x engine).
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
