using UnityEngine;

namespace SimpleAI.Navigation {

	/// <summary>
	/// A simple IHeightmap interface allows the AStar pathfinding application to sample 3D terrain height.
	/// </summary>
	public interface IHeightmap {
		/// <summary>
		/// Returns the terrain height at the given position.
		/// </summary>
		float SampleHeight(Vector3 position);
	}
}
