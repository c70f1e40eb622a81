// Stand-in for Photon PUN's PhotonView: a networked object's view id, owner and RPCs. The same view id names the copies of one
// object on every client of the room; the owner's copy writes its state (OnPhotonSerializeView) and the others read it.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public int viewID;
	public int ownerId;
	// Its object's components have started: only then does it write or read a stream.
	internal bool started;

	void Start ()
	{
		started = true;
	}

	// A scene view (no owner) belongs to the master client.
	public bool isMine
	{
		get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.localPlayerId; }
	}

	public void RPC (string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.inRoom)
		{
			Debug.LogWarning("PhotonView: RPC " + methodName + " dropped outside a room.");
			return;
		}
		PhotonNetwork.RPC(this, methodName, target, parameters ?? new object[0]);
	}

	// Each component of the object writes to, or reads from, the one stream in turn.
	internal void Serialize (PhotonStream stream)
	{
		PhotonMessageInfo info = new PhotonMessageInfo(Time.time, this);
		foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
		{
			PhotonHandler.Call(mb, "OnPhotonSerializeView", new object[] { stream, info }, null, false);
		}
	}
}
