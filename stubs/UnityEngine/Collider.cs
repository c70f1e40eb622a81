// Stand-in for UnityEngine.Collider (Unity 4.x engine): keeps its values; its bounds are its shape's box placed by its transform,
// and the stand-in's physics tests rays and triggers against those bounds.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
		public Material material { get; set; }

		// The world box around the eight corners of the shape's box in the object's space.
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBox();
				Vector3 a = local.min, b = local.max, lo = Vector3.zero, hi = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = transform.TransformPoint((i & 1) == 0 ? a.x : b.x, (i & 2) == 0 ? a.y : b.y, (i & 4) == 0 ? a.z : b.z);
					lo = i == 0 ? p : Vector3.Min(lo, p);
					hi = i == 0 ? p : Vector3.Max(hi, p);
				}
				return new Bounds((lo + hi) / 2f, hi - lo);
			}
		}

		internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.zero); }

		internal bool live { get { return enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return live && Physics.Hit(this, ray.origin, ray.direction, distance, out hitInfo);
		}
	}
}
