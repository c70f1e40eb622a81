/*
 * Scene component that holds a single PUNMessagePeer reference and has no behaviour of its own.
 */
using UnityEngine;

public class PUNManager : MonoBehaviour {
    PUNMessagePeer peer;
}
