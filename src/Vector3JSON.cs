/*
 * Converts to a Vector3 on the ground plane, with y mapped to z and height zero, e.g. (2,5)
 * becomes (2,0,5).
 */
using UnityEngine;

public class Vector3JSON : MonoBehaviour {
	public float x;
	public float y;
	public static implicit operator Vector3(Vector3JSON json) {
		return new Vector3 (json.x, 0, json.y);
	}
}
