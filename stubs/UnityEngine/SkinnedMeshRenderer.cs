// Stand-in for UnityEngine.SkinnedMeshRenderer (Unity 4.x engine).
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}
}
