// Stand-in for Photon PUN's PhotonView: a networked object's view id, owner and RPCs.
// Only this client exists, so an RPC reaches the local objects that hold the same view id.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public int viewID;
	public int ownerId;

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
		if (target == PhotonTargets.Others) return;
		if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient) return;
		PhotonMessageInfo info = new PhotonMessageInfo(Time.time, this);
		foreach (PhotonView view in Object.FindObjectsOfType<PhotonView>())
		{
			if (view.viewID != viewID) continue;
			foreach (MonoBehaviour mb in view.gameObject.GetComponents<MonoBehaviour>())
			{
				PhotonHandler.Call(mb, methodName, parameters ?? new object[0], info, true);
			}
		}
	}
}
