// Stand-in for UnityEngine.NavMeshHit (Unity 4.x engine).
namespace UnityEngine
{
	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public bool hit { get; set; }
	}
}
