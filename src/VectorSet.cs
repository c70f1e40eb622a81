using UnityEngine;

/// <summary>
/// A segment given as its direction and its start point (origin + direction is the other end).
/// </summary>
public class VectorSet {
	public Vector3 direction;
	public Vector3 origin;

	public VectorSet(Vector3 direction, Vector3 origin){
		this.direction = direction;
		this.origin = origin;
	}
}
