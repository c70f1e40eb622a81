/*
 * Writes the rotation's Euler angles using Vector3.ToString's parenthesized, comma-separated
 * format.
 */
using UnityEngine;

public static class QuaternionExtensions
{
    public static string ToJsonString(this Quaternion qua)
    {
        return qua.eulerAngles.ToString();
    }
}
