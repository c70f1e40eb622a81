// Stand-in for UnityEngine.SphereCollider (Unity 4.x engine).
namespace UnityEngine
{
	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}
}
