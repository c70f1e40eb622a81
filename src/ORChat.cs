/*
 * A chat panel: messages go through PUNMessagePeer under the key chat and are kept in a list. The
 * label is redrawn each frame with the last ten, or the last one while hidden. Sending appends the
 * message locally before broadcasting it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ORChat : MonoBehaviour {
	public PhotonView photonView;
	
	public GameObject ChatMessages;

	public GameObject hideButton;

	private bool messageHidden = false;

	private GameObject orOnlineManager;

	private int numMessagesDefault = 10;
	private int numMessagesHidden = 1;

	private int viewID = 263;

	private ArrayList messages;

	// Use this for initialization
	void Start () {
		clearChat ();
		messages = new ArrayList ();
		messageHidden = false;
		photonView.viewID = viewID;
		PUNMessagePeer.Initialize ();
		// Incoming chat dictionaries must carry a message entry, because ReceiveMessage reads it
		// by that key.
		PUNMessagePeer.peer.AddReceiver ("chat", new PUNMessagePeer.OnReceivedDelegate (ReceiveMessage));
	}
	
	// Update is called once per frame
	void Update () {
		viewMessages ();
	}

	private void clearChat(){
		ChatMessages.GetComponent<UILabel> ().text = string.Empty;
	}

	private string messageString(int num){
		string str = string.Empty;

		// Example: 15 messages and num 10 give start 5 and length 10; 3 messages give start 0 and
		// length 3. Each kept line is prefixed with a newline, so the text begins with one.
		int start = messages.Count - num;
		if(start < 0){
			start = 0;
		}
		int length = num;
		if (messages.Count - 1 < (start + num)) {
						length = messages.Count - start;
				}
		ArrayList getMessageArray = messages.GetRange (start, length);
		foreach (string s in getMessageArray) {
				str = str + System.Environment.NewLine + s;
		}
		return str;
	}

	//表示数は変化する
	private void viewMessages(){
		if(messageHidden)ChatMessages.GetComponent<UILabel>().text = messageString (numMessagesHidden);
		else ChatMessages.GetComponent<UILabel>().text = messageString (numMessagesDefault);
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
	}

	#region 他クラスから呼ばれる

	public void ReceiveMessage(Dictionary<string,string> mes){
		messages.Add ((string)mes ["message"]);
		viewMessages ();
	}

	public void SendMessage(string mes){
		PUNMessagePeer peer = PUNMessagePeer.peer;
		Dictionary<string,string> _params = new Dictionary<string,string> ();
		_params.Add ("message", mes);
		// Appended locally first, so the sender's own line appears without waiting on the peer.
		ReceiveMessage (_params);
		peer.Send ("chat", _params, null);
	}

	#endregion

	#region ボタンからのメソッド呼びだしなど

	public void OnClickSendChat(){
		string mes = Player.findObject (this.gameObject.transform, "ChatInput").GetComponent<UIInput> ().value;
		// The line is built as player name, then "> ", then the text; an empty input sends
		// nothing, but the field is still cleared.
		string name = Server.Player.myPlayer ().name + "> " + mes;
		Player.findObject (this.gameObject.transform, "ChatInput").GetComponent<UIInput> ().value = string.Empty;
		if (mes != string.Empty) {
			SendMessage (name);
		}
	}

	public void OnClickHideButton(){
		if (messageHidden) {
			hideButton.GetComponent<UIWidget>().alpha = 1;
			messageHidden = false;
				} else {
			hideButton.GetComponent<UIWidget>().alpha = 0.5f;
			messageHidden = true;
				}
	}

	#endregion
}
