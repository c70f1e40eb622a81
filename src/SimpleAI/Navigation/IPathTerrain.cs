/*
 * Terrain contract for pathfinding on top of IPlanningWorld: maps positions to node indices and
 * back, checks bounds, finds valid floor positions and heights, and builds left and right portal
 * endpoints for path smoothing.
 */
using UnityEngine;
using SimpleAI.Planning;

namespace SimpleAI.Navigation {

	public interface IPathTerrain : IPlanningWorld
	{
		int GetPathNodeIndex(Vector3 pos);

		Vector3 GetPathNodePos(int index);

		void ComputePortalsForPathSmoothing(Vector3[] roughPath, out Vector3[] aPortalLeftEndPts, out Vector3[] aPortalRightEndPts);

		bool IsInBounds(Vector3 position);

		Vector3 GetValidPathFloorPos(Vector3 position);

		float GetTerrainHeight(Vector3 position);
	}
}
