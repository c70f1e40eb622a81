// Stand-in for SimpleAI's Navigation.PathGrid: a flat grid of square cells from an origin corner, rows along z.
// The SimpleAI stand-in is compiled into src/Game.csproj, beside the SimpleAI interfaces that src holds.
using UnityEngine;

namespace SimpleAI.Navigation
{
	public class PathGrid : IPathTerrain
	{
		Vector3 m_origin;
		int m_numberOfRows;
		int m_numberOfColumns;
		float m_cellSize;

		public PathGrid (Vector3 origin, int numRows, int numCols, float cellSize)
		{
			m_origin = origin;
			m_numberOfRows = numRows;
			m_numberOfColumns = numCols;
			m_cellSize = cellSize;
		}

		public Vector3 Origin
		{
			get { return m_origin; }
			set { m_origin = value; }
		}

		public int NumberOfCells { get { return m_numberOfRows * m_numberOfColumns; } }

		public int GetNumNodes () { return NumberOfCells; }

		public Vector3 GetCellCenter (int index)
		{
			int row = index / m_numberOfColumns;
			int col = index % m_numberOfColumns;
			return m_origin + new Vector3((col + 0.5f) * m_cellSize, 0f, (row + 0.5f) * m_cellSize);
		}

		public bool IsInBounds (Vector3 pos)
		{
			float x = pos.x - m_origin.x;
			float z = pos.z - m_origin.z;
			return x >= 0f && z >= 0f && x < m_numberOfColumns * m_cellSize && z < m_numberOfRows * m_cellSize;
		}

		public int GetPathNodeIndex (Vector3 pos)
		{
			if (!IsInBounds(pos)) return -1;
			int col = (int)((pos.x - m_origin.x) / m_cellSize);
			int row = (int)((pos.z - m_origin.z) / m_cellSize);
			return row * m_numberOfColumns + col;
		}

		public Vector3 GetPathNodePos (int index)
		{
			return GetCellCenter(index);
		}

		public Vector3 GetValidPathFloorPos (Vector3 position)
		{
			float maxX = m_origin.x + m_numberOfColumns * m_cellSize - 0.01f;
			float maxZ = m_origin.z + m_numberOfRows * m_cellSize - 0.01f;
			return new Vector3(Mathf.Clamp(position.x, m_origin.x, maxX), m_origin.y, Mathf.Clamp(position.z, m_origin.z, maxZ));
		}

		public float GetTerrainHeight (Vector3 position)
		{
			return m_origin.y;
		}

		// A straight path has no portals to smooth through.
		public void ComputePortalsForPathSmoothing (Vector3[] roughPath, out Vector3[] aPortalLeftEndPts, out Vector3[] aPortalRightEndPts)
		{
			aPortalLeftEndPts = (Vector3[])roughPath.Clone();
			aPortalRightEndPts = (Vector3[])roughPath.Clone();
		}
	}
}
