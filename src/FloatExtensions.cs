/*
 * Rounds through Unity's Mathf.RoundToInt, where halves go to the even integer.
 */
using UnityEngine;

public static class FloatExtensions
{
    public static int RoundToInt(this float value)
    {
        return Mathf.RoundToInt(value);
    }
}
