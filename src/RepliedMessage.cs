/*
 * Keeps the latest acknowledgement received from one remote client, decoded into peer id and
 * message id pairs, and answers whether a given message id appears in it.
 */
using UnityEngine;
using System.Collections.Generic;
public class RepliedMessage
{
    Dictionary<string, string> repliedmes;

    public RepliedMessage()
    {
        repliedmes = new Dictionary<string, string>();
    }

    /// <summary>
    /// 返事を受けとる
    /// </summary>
    public void Accept(string mes)
    {
        // Replaces the stored reply rather than merging it, so only the most recent reply counts.
        repliedmes = MessageEncoder.Decode(mes);
    }

    public bool IsReplied(string mesid)
    {
        foreach (KeyValuePair<string, string> kv in repliedmes)
        {
            // Matches on values, which are message ids, across every peer entry.
            if (kv.Value == mesid)
                return true;
        }
        return false;
    }
}
