// Stand-in for UnityEngine.ContactPoint (Unity 4.x engine).
namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider thisCollider { get; set; }
		public Collider otherCollider { get; set; }
	}
}
