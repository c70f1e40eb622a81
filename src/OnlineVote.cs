/*
 * Runs a vote over Photon. The sender instantiates a networked vote object and asks the other
 * clients by RPC to run a named method. Each voter answers with Return, which sends voteDone to
 * the master client. The master collects the answers and calls the delegate once the count reaches
 * playerCount − 1.
 */
using UnityEngine;
using System.Collections.Generic;
public class OnlineVote : MonoBehaviour {

	public  delegate void OnVoteGathered(Dictionary<string,string> result);
	OnVoteGathered myDelegate;
	Dictionary<string,string> result;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (PhotonNetwork.isMasterClient) {
			// This branch fires once and then destroys the object. Counts above the target only
			// reach the warning branch.
			if (result.Count == PhotonNetwork.room.playerCount-1) {
				Debug.Log ("Vote is completed..");
				myDelegate(result);
				PhotonNetwork.Destroy(gameObject);
			} else if(result.Count >= PhotonNetwork.room.playerCount-1){
				Debug.LogWarning("VOTE IS INVALID!!");
			}
		}
	}

	public static void Send(GameObject receiver,string methodName,string arg,OnVoteGathered g){
		GameObject obj = PhotonNetwork.Instantiate("OnlineVotePrehab",Vector3.zero,Quaternion.identity,0);
		PhotonView view = obj.GetComponent<PhotonView>();
		// The delegate and the result dictionary are set only on the sender's local instance,
		// after the RPC is sent.
		view.RPC("voteRequired",PhotonTargets.Others,receiver.name,methodName,arg);
		OnlineVote onVote = obj.GetComponent<OnlineVote>();
		onVote.myDelegate = g;
		onVote.result = new Dictionary<string, string>();
	}

	public void Return(string id = null,string value = "true"){
		if (id == null) {
			id = ScreenUtil.generateUniqueId(10);
		}
		 gameObject.GetComponent<PhotonView>().RPC("voteDone",PhotonTargets.MasterClient,id,value);
	}

	[RPC]
	public void voteRequired(string objectName,string methodName,string arg){
		// The vote component itself is passed along with arg, so the handler can later call Return
		// on it.
		GameObject.Find(objectName).SendMessage(methodName,new object[] {arg, this});
	}
	
	[RPC]
	public void voteDone(string id, string value){
		if (id.Equals (string.Empty)) {
			id = ScreenUtil.generateUniqueId (10);
		}
		// A duplicate id makes Dictionary.Add throw, so each voter needs a distinct id.
		result.Add (id, value);
	}
		

	public void OnPhotonSerializeView(PhotonStream stream,PhotonMessageInfo info){
	}
}
