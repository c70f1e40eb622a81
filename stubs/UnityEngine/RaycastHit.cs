// Stand-in for UnityEngine.RaycastHit (Unity 4.x engine).
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		/// <summary>
		/// Gives the collider's transform even when a rigidbody is attached, unlike Unity, which
		/// gives the rigidbody's.
		/// </summary>
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}
}
