/*
 * Lifts a 2D vector onto the XZ plane, moving y into z with height 0.
 */
using UnityEngine;

public static class Vector2Extensions
{
    public static Vector3 ToVector3(this Vector2 vector)
    {
        return new Vector3(vector.x, 0, vector.y);
    }
}
