// Stand-in for UnityEngine.NavMesh (Unity 4.x engine): there is no baked mesh, so every point is taken as on it.
namespace UnityEngine
{
	public static class NavMesh
	{
		public const int AllLayers = -1;

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = new NavMeshHit { position = sourcePosition, hit = true };
			return true;
		}
	}
}
