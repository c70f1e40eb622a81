/*
 * Lets a component on an object with a PhotonView send and receive messages through the shared
 * master peer. The constructor registers a receiver under "vpeer_" plus the view id, retrying
 * every 0.05 s until the client is in a room. Send tags the dictionary with the target method and
 * sends it under that identifier. OnReceived then calls that method on the listener through
 * SendMessage.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// PUNMessagePeerにメッセージ通信インターフェイスを提供
/// </summary>

public class VirtualPeer
{

    public delegate void VPeerContainer(VirtualPeer vp);

    MonoBehaviour listener;//実際にonreveicedされるコンポーネント

    public VPeerContainer container;

    public VirtualPeer(MonoBehaviour listenerObj)
    {
        AddReceiver(listenerObj);
    }

    private string identifier
    {
        get
        {
            // The view id is the same on every client for one networked object, so a message sent
            // under this name reaches the matching listener everywhere.
            return "vpeer_" + listener.gameObject.GetComponent<PhotonView>().viewID;
        }
    }

    public static VirtualPeer Create(MonoBehaviour listenerObj)
    {
        if (listenerObj.gameObject.GetComponent<PhotonView>() == null)
        {
            Debug.LogWarning("VirtualPeer: PhotonView is not attached!");
        }

        VirtualPeer vpeer = new VirtualPeer(listenerObj);
        return vpeer;
    }

    public void Destroy()
    {
        PUNMessagePeer.peer.RemoveReceiver(identifier);
        Debug.LogWarning("Peermethod " + identifier + " was removed! peercount:" + PUNMessagePeer.peer.receivers.Count);
    }


    public void AddReceiver(MonoBehaviour listenerObj)
    {
        if (!PUNMessagePeer.Initialize())
        {
            // Retries until a room is joined; listener stays unset until then, so identifier
            // cannot be built.
            SimpleTimer.setTimer(0.05f, () =>
            {
                AddReceiver(listenerObj);
            });
            return;
        }

        listener = listenerObj;
        PUNMessagePeer.peer.AddReceiver(identifier, OnReceived);
        Debug.Log("Peermethod " + identifier + " was created! peercount:" + PUNMessagePeer.peer.receivers.Count);
    }





    public void Send(string method, Dictionary<string, string> message)
    {
        // Modifies the caller's dictionary, so reusing the same dictionary for a second Send
        // throws on the duplicate key.
        message.Add("vpeer_method", method);
        PUNMessagePeer.peer.Send(identifier, message);
    }

    public void OnReceived(Dictionary<string, string> mes)
    {
        string method = mes["vpeer_method"];
        // Calls the listener method named by vpeer_method with the full dictionary, including the
        // routing keys added during sending.
        listener.SendMessage(method,mes);
    }
}
