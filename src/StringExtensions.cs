/*
 * String helpers for parsing and measuring text. They convert to numbers and bools, read
 * pipe-separated vectors and Euler rotations with invariant culture, and split on a whole-string
 * separator. They also count a width where printable ASCII counts 1 and any other character counts
 * 2.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;

public static class StringExtensions {
	//public methods
    public static int ToInt(this string str)
	{
		// int.Parse uses the current culture and throws on null, bad format or overflow.
		return int.Parse(str);
	}

    public static float ToFloat(this string str)
    {
        return float.Parse(str);
    }

    public static double ToDouble(this string str)
    {
        return double.Parse(str);
    }

    public static Vector3 ToVector3(this string str)
	{  
        // Expects "x|y|z" as written by the Vector3 ToJsonString extension, for example
        // "1.5|0|-2"; fewer than three parts throws, and extra parts are ignored.
        String[] vecData = str.Split("|".ToCharArray());
        return new Vector3(float.Parse(vecData[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(vecData[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(vecData[2], System.Globalization.CultureInfo.InvariantCulture));
	}

    public static Vector2 ToVector2(this string str)
    {
        String[] vecData = str.Split("|".ToCharArray());
        return new Vector2(float.Parse(vecData[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(vecData[1], System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The string holds Euler angles in degrees, so "0|90|0" is a quarter turn about y.
    /// </summary>
    public static Quaternion ToQuaterion(this string str)
    {
        return Quaternion.Euler(ToVector3(str));
    }

    public static bool ToBool(this string value)
    {
        // Only T, true and True count as true; any other value, including TRUE or null, gives
        // false.
        return value == "T" || value == "true" || value == "True";
    }

    public static string[] Split(this string str, string sepalator)
    {
        // Keeps empty entries, so splitting "a,,b" on "," yields three parts.
        return str.Split(new string[] { sepalator }, StringSplitOptions.None);
    }


    public static int GetMultibyteLength(this string str)
    {
        int len = 0;
        // Matches one character from ! to ~, which is printable ASCII without space; space and
        // anything else add 2, so "ab c" measures 1+1+2+1 = 5.
        Regex regex = new Regex(@"[!-~]");  // 半角文字
        char[] chars = str.ToCharArray();

        // 半角は1、それ以外は2でlenを加算する
        foreach (char c in chars)
        {
            if (regex.IsMatch(c.ToString()))
            {
                len++;  // 半角は1加算
            }
            else
            {
                len += 2;   // 半角以外は2加算
            }
        }
        return len;
    }
}
