/*
 * Vector3 helpers that replace one component, project onto the XZ plane, or write a pipe-separated
 * string in invariant culture.
 */
using UnityEngine;

public static class Vector3Extensions {

    /// <summary>
    /// returns new Vector3 with specified y value 
    /// </summary>
    public static Vector3 Y(this Vector3 vector, float y)
    {
        return new Vector3(vector.x, y, vector.z);
    }

    public static Vector3 Z(this Vector3 vector, float z)
    {
        return new Vector3(vector.x, vector.y, z);
    }

    public static Vector2 ToVector2(this Vector3 vector)
    {
        // Drops the height, and z becomes the 2D y; this is the inverse of the Vector2 ToVector3
        // extension.
        return new Vector2(vector.x, vector.z);
    }

    /// <summary>
    /// returns new Vector3 with y=0
    /// </summary>
	public static Vector3 ToFlatVector3(this Vector3 vector)
    {
		return new Vector3(vector.x, 0, vector.z);
	}

    public static string ToJsonString(this Vector3 vec)
    {
        // Invariant culture keeps '.' as the decimal mark, so the string ToVector3 extension reads
        // it back; (1.5, 0, -2) becomes "1.5|0|-2".
        return vec.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|" + vec.y.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|" + vec.z.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
