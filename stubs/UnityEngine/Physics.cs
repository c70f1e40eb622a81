// Stand-in for UnityEngine.Physics (Unity 4.x engine): Raycast, RaycastAll and OverlapSphere test the bounds of the live objects'
// enabled colliders (triggers too, as Unity 4's queries hit them), and triggers get their messages as those bounds come to overlap
// or part; no bodies move.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		static List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();

		public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return Raycast(origin, direction, out RaycastHit hit, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] hits = Hits(origin, direction, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
		public static bool Raycast(Ray ray) { return Raycast(ray.origin, ray.direction); }
		public static bool Raycast(Ray ray, float distance) { return Raycast(ray.origin, ray.direction, distance); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray.origin, ray.direction, out hitInfo, distance); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }
		public static RaycastHit[] RaycastAll(Ray ray) { return Hits(ray.origin, ray.direction, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return Hits(ray.origin, ray.direction, distance, DefaultRaycastLayers); }

		// As Unity 4's did, it tests the colliders' bounds, not their shapes.
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders().FindAll(c =>
			{
				Bounds b = c.bounds;
				return (Vector3.Max(b.min, Vector3.Min(position, b.max)) - position).sqrMagnitude <= radius * radius;
			}).ToArray();
		}
		public static void IgnoreCollision(Collider a, Collider b) { }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }

		static List<Collider> Colliders()
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in Engine.LiveObjects())
				foreach (Component c in go.components)
					if (c is Collider collider && collider.live) all.Add(collider);
			return all;
		}

		// The hits of the colliders in layerMask, nearest first.
		static RaycastHit[] Hits(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && Hit(c, origin, direction, distance, out RaycastHit hit)) hits.Add(hit);
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		// The slab test of the ray against c's bounds (a mesh's triangles); a ray that starts inside them misses, as in Unity.
		internal static bool Hit(Collider c, Vector3 origin, Vector3 direction, float distance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			if (c is MeshCollider mesh && mesh.sharedMesh != null && mesh.sharedMesh.triangles.Length > 0) return mesh.Hit(origin, d, distance, out hit);
			Bounds b = c.bounds;
			if (!Crosses(b.min, b.max, origin, d, distance, out float near, out int face) || face < 0) return false;
			Vector3 normal = Vector3.zero;
			normal[face] = -Mathf.Sign(d[face]);
			hit = new RaycastHit { collider = c, point = origin + d * near, distance = near, normal = normal };
			return true;
		}

		// Whether the ray o + d t, 0 <= t <= distance, meets the box from lo to hi (the slab test); near is where it enters, face the
		// axis of the face it enters by (-1 when it starts inside).
		internal static bool Crosses(Vector3 lo, Vector3 hi, Vector3 o, Vector3 d, float distance, out float near, out int face)
		{
			float far = distance;
			near = 0f;
			face = -1;
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (Mathf.Min(t1, t2) > near)
				{
					near = Mathf.Min(t1, t2);
					face = i;
				}
				far = Mathf.Min(far, Mathf.Max(t1, t2));
				if (near > far) return false;
			}
			return true;
		}

		// Unity sends trigger messages only when one of the pair has a Rigidbody (or a CharacterController). The game moves its player
		// itself, and its prefab here (CHARA_Aki, whose Player takes the doors' OnTriggerEnter/Exit) has no Rigidbody, so a trigger is
		// all a pair needs here.
		internal static void Simulate()
		{
			List<Collider> all = Colliders();
			List<Bounds> boxes = all.ConvertAll(c => c.bounds);
			List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				if (all[i].isTrigger)
					for (int j = 0; j < all.Count; j++)
						if ((!all[j].isTrigger || j > i) && all[i].gameObject != all[j].gameObject && Overlap(boxes[i], boxes[j]))
							now.Add(new KeyValuePair<Collider, Collider>(all[i], all[j]));
			List<KeyValuePair<Collider, Collider>> before = touching;
			touching = now;
			foreach (KeyValuePair<Collider, Collider> pair in before)
				if (!now.Exists(p => Same(p, pair))) Send(pair, "OnTriggerExit");
			foreach (KeyValuePair<Collider, Collider> pair in now)
				if (!before.Exists(p => Same(p, pair))) Send(pair, "OnTriggerEnter");
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
			return lo.x <= hi.x && lo.y <= hi.y && lo.z <= hi.z;
		}

		static bool Same(KeyValuePair<Collider, Collider> a, KeyValuePair<Collider, Collider> b)
		{
			return ReferenceEquals(a.Key, b.Key) && ReferenceEquals(a.Value, b.Value);
		}

		static void Send(KeyValuePair<Collider, Collider> pair, string message)
		{
			Engine.Message(pair.Key.gameObject, message, pair.Value);
			Engine.Message(pair.Value.gameObject, message, pair.Key);
		}
	}
}
