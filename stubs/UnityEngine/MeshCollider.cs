// Stand-in for UnityEngine.MeshCollider (Unity 4.x engine).
namespace UnityEngine
{
	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }
	}
}
