/*
 * Holds strings in first-in, first-out order on a List. Shift takes from the front and returns
 * null when the list is empty; AddUnique, RemoveIfExist and Contains all compare strings by value.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class MessageQueue
{
    private List<string> queue;

    public MessageQueue()
    {
        queue = new List<string>();
    }

    /// <summary>
    /// キューの数を確認
    /// </summary>
    public int Count()
    {
        return queue.Count;
    }

    public void Add(string message)
    {
        queue.Add(message);
    }

    public bool AddUnique(string message)
    {
        if (queue.Contains(message))
            return false;
        queue.Add(message);
        return true;
    }

    /// <summary>
    /// RemoveAt(0) shifts every remaining element, so each Shift costs time proportional to the
    /// queue length.
    /// </summary>
    public string Shift()
    {
        if (queue.Count == 0)
            return null;

        string res = queue[0];
        queue.RemoveAt(0);
        return res;
    }


    public bool RemoveIfExist(string message)
    {
        if (queue.Contains(message))
        {
            // Removes only the first matching occurrence; other duplicates added through Add stay
            // in the queue.
            queue.Remove(message);
            return true;
        }
        return false;

    }

    public bool Contains(string message)
    {
        return queue.Contains(message);
    }
}
