// Stand-in for UnityEngine.Collision (Unity 4.x engine): what OnCollisionEnter is told.
namespace UnityEngine
{
	public class Collision
	{
		/// <summary>
		/// Settable here; Unity's Collision members are all read-only.
		/// </summary>
		public Collider collider { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public Vector3 relativeVelocity { get; set; }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}
}
