// Stand-in for UnityEngine.CapsuleCollider (Unity 4.x engine): the box around the capsule stands for it.
namespace UnityEngine
{
	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;

		internal override Bounds LocalBox()
		{
			Vector3 size = Vector3.one * 2f * radius;
			size[direction] = Mathf.Max(height, 2f * radius);
			return new Bounds(center, size);
		}
	}
}
