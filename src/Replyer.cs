/*
 * Builds the master's acknowledgement text: one entry per sending peer id, holding the last
 * message id received from that peer, all encoded as one string.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ピアから対象となるピアIDとメッセージIDを受け取り、返信を作る（ピアID=メッセージID）
/// </summary>
public class Replyer
{
    Dictionary<string, string> messagelist;

    public Replyer()
    {
        messagelist = new Dictionary<string, string>();
    }

    public void Add(string peerid, string mesid)
    {
        // Overwrites older ids, so the reply grows with the number of senders rather than the
        // number of messages.
        if (messagelist.ContainsKey(peerid))
            messagelist[peerid] = mesid;
        else
            messagelist.Add(peerid, mesid);
    }

    public string Generate()
    {
        return MessageEncoder.Encode(messagelist);
    }
}
