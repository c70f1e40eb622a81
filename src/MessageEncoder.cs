/*
 * Converts a string dictionary to and from flat "key=value,key=value" text, which serves as the
 * network payload. Keys and values must not contain '=' or ','; callers escape values before
 * encoding.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// メッセージを文字列に変換する
/// </summary>
public class MessageEncoder
{

    /// <summary>
    /// 送信できる形にメッセージを変換
    /// </summary>
    public static string Encode(Dictionary<string, string> dic)
    {
        List<string> list = new List<string>();
        foreach (KeyValuePair<string, string> kv in dic)
        {
            list.Add(kv.Key + "=" + kv.Value);
        }
        return String.Join(",", list.ToArray());
    }
    /// <summary>
    /// 送信できる形からメッセージを変換
    /// </summary>
    public static Dictionary<string, string> Decode(string str)
    {
        // Each pair is split at '='. A pair with no '=' makes temp[1] throw, parts after a second
        // '=' are dropped, and a repeated key makes Add throw. An empty string yields one empty
        // pair and so throws.
        string[] datas = str.Split(',');
        Dictionary<string, string> res = new Dictionary<string, string>();
        foreach (string data in datas)
        {
            string[] temp = data.Split('=');
            res.Add(temp[0], temp[1]);
        }
        return res;
    }
}
