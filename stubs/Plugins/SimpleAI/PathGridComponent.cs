// Stand-in for SimpleAI's PathGridComponent: the scene object holding a PathGrid at its position.
// setOrigin is the game's own addition to the package: it moves the grid with the player (OutdoorNavigatorGridComponent).
// Global, as its users name it without SimpleAI.Navigation; compiled into src/Game.csproj beside the SimpleAI interfaces.
using SimpleAI.Navigation;
using UnityEngine;

public class PathGridComponent : MonoBehaviour
{
	public int m_numberOfRows = 10;
	public int m_numberOfColumns = 10;
	public float m_cellSize = 1f;

	PathGrid m_grid;

	public PathGrid Grid
	{
		get
		{
			if (m_grid == null) m_grid = new PathGrid(transform.position, m_numberOfRows, m_numberOfColumns, m_cellSize);
			return m_grid;
		}
	}

	public void setOrigin (Vector3 origin)
	{
		Grid.Origin = origin;
	}
}
