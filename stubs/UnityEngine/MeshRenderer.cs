// Stand-in for UnityEngine.MeshRenderer (Unity 4.x engine).
namespace UnityEngine
{
	public sealed class MeshRenderer : Renderer
	{
	}
}
