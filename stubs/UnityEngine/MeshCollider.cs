// Stand-in for UnityEngine.MeshCollider (Unity 4.x engine): the box around its mesh's vertices stands for it.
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
	}
}
