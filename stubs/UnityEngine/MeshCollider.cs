// Stand-in for UnityEngine.MeshCollider (Unity 4.x engine): the box around its mesh's vertices stands for it, but a ray tests the
// mesh's triangles (the ground of a map is a mesh whose box says little of its height).
namespace UnityEngine
{
	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }

		internal override Bounds LocalBox()
		{
			if (sharedMesh == null || sharedMesh.vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
			Vector3 lo = sharedMesh.vertices[0], hi = lo;
			foreach (Vector3 v in sharedMesh.vertices)
			{
				lo = Vector3.Min(lo, v);
				hi = Vector3.Max(hi, v);
			}
			return new Bounds((lo + hi) / 2f, hi - lo);
		}

		// The nearest triangle that the ray (d normalized) crosses within distance, either side facing it. The ray is taken into the
		// mesh's own space, where its parameter is still the distance, and a mesh whose box it passes by is not searched.
		internal bool Hit(Vector3 origin, Vector3 d, float distance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(origin), l = transform.InverseTransformPoint(origin + d) - o;
			Bounds box = LocalBox();
			Vector3 grown = new Vector3(0.01f, 0.01f, 0.01f); // a flat mesh's box has no depth
			if (!Physics.Crosses(box.min - grown, box.max + grown, o, l, distance, out _, out _)) return false;
			Vector3[] v = sharedMesh.vertices;
			int[] tri = sharedMesh.triangles;
			float best = distance;
			int found = -1;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a, p = Vector3.Cross(l, e2);
				float det = Vector3.Dot(e1, p);
				if (Mathf.Abs(det) < 1e-7f) continue;
				Vector3 s = o - a, q = Vector3.Cross(s, e1);
				float u = Vector3.Dot(s, p) / det, w = Vector3.Dot(l, q) / det, t = Vector3.Dot(e2, q) / det;
				if (u < 0f || w < 0f || u + w > 1f || t < 0f || t > best) continue;
				best = t;
				found = i;
			}
			if (found < 0) return false;
			Vector3 corner = transform.TransformPoint(v[tri[found]]);
			Vector3 normal = Vector3.Cross(transform.TransformPoint(v[tri[found + 1]]) - corner, transform.TransformPoint(v[tri[found + 2]]) - corner).normalized;
			hit = new RaycastHit { collider = this, point = origin + d * best, distance = best, normal = Vector3.Dot(normal, d) > 0f ? -normal : normal };
			return true;
		}
	}
}
