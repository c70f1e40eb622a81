// Stand-in for UnityEngine.SphereCollider (Unity 4.x engine): the box around the sphere stands for it.
namespace UnityEngine
{
	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Bounds LocalBox() { return new Bounds(center, Vector3.one * 2f * radius); }
	}
}
