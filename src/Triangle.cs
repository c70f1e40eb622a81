using UnityEngine;

/// <summary>
/// A triangle of the ground mesh; IsIn tests on the XZ plane, GetPositionY gives the height of the
/// triangle's plane under a point.
/// </summary>
public class Triangle {
	public Vector3 a;
	public Vector3 b;
	public Vector3 c;

	public Triangle(Vector3 a, Vector3 b, Vector3 c){
		this.a = a;
		this.b = b;
		this.c = c;
	}

	public bool IsIn(Vector3 pos){
		float d1 = side(pos, a, b);
		float d2 = side(pos, b, c);
		float d3 = side(pos, c, a);
		bool hasNegative = d1 < 0 || d2 < 0 || d3 < 0;
		bool hasPositive = d1 > 0 || d2 > 0 || d3 > 0;
		return !(hasNegative && hasPositive);
	}

	public Vector3 GetPositionY(Vector3 pos, int offset){
		Vector3 u = b - a;
		Vector3 v = c - a;
		float nx = u.y * v.z - u.z * v.y;
		float ny = u.z * v.x - u.x * v.z;
		float nz = u.x * v.y - u.y * v.x;
		float y = a.y - (nx * (pos.x - a.x) + nz * (pos.z - a.z)) / ny;
		return new Vector3(pos.x, y + offset, pos.z);
	}

	static float side(Vector3 p, Vector3 from, Vector3 to){
		return (to.x - from.x) * (p.z - from.z) - (to.z - from.z) * (p.x - from.x);
	}
}
