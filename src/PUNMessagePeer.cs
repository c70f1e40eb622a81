/*
 * Carries string messages between clients through Photon view serialization. A master peer, made
 * by Initialize, escapes and encodes outgoing dictionaries, queues them and exposes one at a time
 * as sendingMessage. Remote copies act as guests: each one reads that text in
 * OnPhotonSerializeView and hands it to its own client's master through ReceivedRequest. The
 * master dispatches the message by method name and builds a reply mapping peer id to last message
 * id. Guests store that reply, and the sending master's Update advances once every guest reports
 * the current mes_id, which fires the DeliveryObserver callback.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class PUNMessagePeer : MonoBehaviour
{

    /// <summary>
    /// Placeholders that replace '=' and ',' inside values so the MessageEncoder separators stay
    /// unambiguous; a value that already contains these texts comes back altered after decoding.
    /// </summary>
    const string EQUAL_SAFE = "_EQL_";
    const string COMMA_SAFE = "_CMA_";

    /// <summary>
    /// Guest proxies found in the scene; the master checks each one for an acknowledgement.
    /// </summary>
    private List<PUNMessagePeer> otherPeers;

    public string PeerId;
    public static string sceneName;
    public bool IsMasterPeer;

    public static GameObject punPeerObj;
    /// <summary>
    /// Set by Initialize to the local master peer; VirtualPeer sends and registers through it.
    /// </summary>
    public static PUNMessagePeer peer;

    #region　マスターピアのみ使用

    private Replyer replyer;

    private MessageQueue sendQueue;
    private string sendingMessage;
    /// <summary>
    /// Encoded reply of peer id to message id, sent to the other clients as an acknowledgement.
    /// </summary>
    private string receivedMessage;
    private string returnedMessage;

    /// <summary>
    /// Raw texts already handled; an outgoing message is re-sent on every serialization until it is
    /// acknowledged, so this list keeps it from being dispatched twice.
    /// </summary>
    private List<string> receivedTemps;
    public Dictionary<string, OnReceivedDelegate> receivers;

    private DeliveryObserver observer;

    #endregion

    #region　ゲストも使用

    private PUNMessagePeer masterPeer;

    private MessageQueue receiveQueue;

    private string receivingMessage;

    private RepliedMessage repliedmessage;

    #endregion

    public int RECEIVERSCOUNT;
    public string DEBUG_Sending;
    public string DEBUG_Sending_return;
    public string DEBUG_Receiving;
    public string DEBUG_Reveiving_return;


    #region　初期化

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        sceneName = Application.loadedLevelName;

        otherPeers = new List<PUNMessagePeer>();
        if (IsMasterPeer)
        {

            // Six-character id attached to every message and used as this peer's key in replies.
            PeerId = (ScreenUtil.generateUniqueId(6)); //このピアが所属するルーム内で一意になるようにする

            sendQueue = new MessageQueue();
            observer = new DeliveryObserver();
            replyer = new Replyer();
            receivedTemps = new List<string>();
            Debug.Log("Master Peer Created with PeerID: " + PeerId);

        }
        else
        {
            receiveQueue = new MessageQueue();
            repliedmessage = new RepliedMessage();
        }

    }

    #endregion


    #region　更新処理

    // Update is called once per frame
    void Update()
    {


        if (IsMasterPeer)
        {
            // receivers is assigned in Create, not in Start.
            RECEIVERSCOUNT = receivers.Count;
        }

        //マスター情報を更新
        otherPeers.RemoveAll(p => p == null);
        // Rescans all peers every frame: the one flagged as master becomes masterPeer, and every
        // other peer is added to otherPeers once.
        PUNMessagePeer[] MMFPeers = GameObject.FindObjectsOfType<PUNMessagePeer>();
        foreach (PUNMessagePeer _peer in MMFPeers)
        {
            PUNMessagePeer peer = _peer.GetComponent<PUNMessagePeer>();
            if (peer.IsMasterPeer)
            {
                masterPeer = peer;
            }
            else
            {
                if (!otherPeers.Contains(peer))
                {
                    otherPeers.Add(peer);
                }
            }
        }

        if (IsMasterPeer)
        {
            if (sendingMessage == null) //送信途中でなければ
            {
                // Takes the next message, or null if the queue is empty, which keeps the peer
                // idle.
                sendingMessage = sendQueue.Shift();
            }
            else
            {
                // With no guests the loop is skipped, so the message counts as delivered on the
                // next frame.
                bool delivered = true;
                Dictionary<string,string> dic=MessageEncoder.Decode(sendingMessage);
                foreach (PUNMessagePeer _peer in otherPeers)
                {
                    // Looks in the reply each guest proxy last received from its own client for
                    // this message id.
                    if (!_peer.IsReceived(dic["mes_id"]))
                        delivered = false;
                }
                if (delivered && sendingMessage != null)
                {
                    // Passes the encoded text, which is the same string that Send registered with
                    // the observer.
                    observer.NotifyDelivered(sendingMessage);
                    sendingMessage = null;
                }
            }
        }
    }
    #endregion


    #region　インスタンス生成


    public static GameObject Create()
    {

        // Instantiated over the network, so other clients get copies whose IsMasterPeer stays
        // false; those copies act as guests.
        GameObject peer = PhotonNetwork.Instantiate("PUNMessagePeer", Vector3.zero, new Quaternion(0.0f, 0.0f, 0.0f, 0.0f), 0);
        peer.GetComponent<PUNMessagePeer>().IsMasterPeer = true;
        peer.GetComponent<PUNMessagePeer>().receivers = new Dictionary<string, OnReceivedDelegate>();

        return peer;
    }

    /// <summary>
    /// ルームに入っているか確認し、ピアがなければ生成する
    /// </summary>
    public static bool Initialize()
    {
        if (!PhotonNetwork.inRoom)
            return false;
        // Creates the master only once; later calls just confirm that the client is in a room.
        if (punPeerObj == null)
        {
            Debug.LogWarning("Peer Created");
            punPeerObj = PUNMessagePeer.Create();
            peer = punPeerObj.GetComponent<PUNMessagePeer>();
        }
        return true;
    }
    #endregion

    #region　送信処理

    /// <summary>
    /// Only the master has sendQueue and observer. Values are escaped, keys are not, so keys must
    /// not contain '=' or ','. The peer_id, peer_method and mes_id keys are added afterwards, so a
    /// caller's dictionary holding any of them makes Add throw.
    /// </summary>
    public void Send(string method, Dictionary<string, string> message, DeliveryObserver.OnDelivered callback = null)
    {

        //エスケープ化
        Dictionary<string, string> saved = new Dictionary<string, string>();
        foreach (KeyValuePair<string, string> kv in message)
        {
            string str = kv.Value;
            str = str.Replace("=", EQUAL_SAFE);
            str = str.Replace(",", COMMA_SAFE);
            saved.Add(kv.Key, str);
        }
        saved.Add("peer_id", PeerId);
        saved.Add("peer_method", method);
        string randomstr = ScreenUtil.generateUniqueId(5);
        saved.Add("mes_id", randomstr);
        string sendMessage = MessageEncoder.Encode(saved);
        sendQueue.Add(sendMessage);
        observer.AddTarget(sendMessage, message, callback);
    }



    public void AddReceiver(string method, OnReceivedDelegate receiver)
    {
        // Add throws if the method name is already registered.
        receivers.Add(method, receiver);
        Debug.Log("Receiver added: " + method);
    }



    public void RemoveReceiver(string method)
    {
        receivers.Remove(method);
        Debug.Log("Receiver removed: " + method);
    }



    public delegate void OnReceivedDelegate(Dictionary<string, string> message);

    #endregion


    #region　受信処理




    public void ReceivedRequest(string message)
    {
        if (receivedTemps.Contains(message) || message == null)
            return;

        // Records the text before dispatching, so a message is handled once even though its sender
        // keeps repeating it.
        receivedTemps.Add(message);
        Dictionary<string, string> DESsaved = MessageEncoder.Decode(message);

        //ループ
        Dictionary<string, string> saved = new Dictionary<string, string>();
        foreach (KeyValuePair<string, string> kv in DESsaved)
        {
            string str = kv.Value;
            str = str.Replace(EQUAL_SAFE, "=");
            str = str.Replace(COMMA_SAFE, ",");
            saved.Add(kv.Key, str);
        }



        // Keeps only the latest message id per sending peer and re-encodes the whole map as the
        // reply, for example "abc123=k9x2q,def456=p0z7m".
        replyer.Add(saved["peer_id"], saved["mes_id"]);
        receivedMessage = replyer.Generate();


        string method = saved["peer_method"];
        OnReceivedDelegate recv = null;
        // An unknown method leaves recv null, so the message is logged and dropped but has already
        // been acknowledged.
        try
        {
            recv = receivers[method];
        }
        catch
        {
            Debug.LogWarning("PeerMethod " + method + " is not found!");
        }
        if (recv != null)
            recv(saved);
    }

    public bool IsReceived(string mesid)
    {
        // Returns true when any peer entry in the latest reply equals the id, not only this peer's
        // own entry.
        return repliedmessage.IsReplied(mesid);
    }

    private void returnedRequest(string message)
    {
        repliedmessage.Accept(message);
    }


    #endregion


    #region 　PUNとの通信

    // Serialise the network data: this is called by PhotonView's serializeView when needed.
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Reads must follow the same order as writes: PeerId, outgoing message, reply.
        if (stream.isWriting)
        {
            // We own this player: send the others our data
            stream.Serialize(ref PeerId);
            stream.Serialize(ref sendingMessage);
            stream.Serialize(ref receivedMessage);
            DEBUG_Sending = sendingMessage;
            DEBUG_Sending_return = receivedMessage;
        }
        else
        {
            // Network player, receive data
            stream.Serialize(ref PeerId);
            stream.Serialize(ref receivingMessage);
            // masterPeer is found in Update, so text read before the first scan is skipped; the
            // sender keeps sending it until it is acknowledged.
            if (receivingMessage != null && masterPeer != null)
            {
                masterPeer.ReceivedRequest(receivingMessage);
            }
            stream.Serialize(ref returnedMessage);
            if (returnedMessage != null)
            {
                returnedRequest(returnedMessage);
            }
            DEBUG_Receiving = receivingMessage;
            DEBUG_Reveiving_return = returnedMessage;
        }
    }

    #endregion
}
