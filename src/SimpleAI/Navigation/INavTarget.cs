using UnityEngine;

namespace SimpleAI.Navigation {
	
	/// <summary>
	/// Any object which can provide a navTarget position in a scene can be used by the AStar pathfinding application as a navTarget.
	/// </summary>
	public interface INavTarget {
		/// <summary>
		/// Gives the position that pathfinding should head for.
		/// </summary>
		Vector3 GetNavTargetPosition ();
	}
}
