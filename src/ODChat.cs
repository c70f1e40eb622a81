/*
 * Shows the five latest battle-tagged messages in child labels named 0 to 4, refreshing whenever
 * the message manager calls the delegate that Show registers, until Dismiss clears it.
 */
using UnityEngine;
using System;
using System.Linq;
using ExitGames.Client.Photon;

public class ODChat : MonoBehaviour {


	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
				
	}

	public void Show() {
		OutdoorMessageManager.OnMessageReceivedDelegate = UpdateMessage;

		refleshList();
	}

	public void Dismiss() {
		OutdoorMessageManager.OnMessageReceivedDelegate = null;
	}

	public void UpdateMessage() {
		refleshList();
	}

	public void refleshList() {
		var msg = OutdoorMessageManager.manager.GetLatestMessages(OutdoorMessageManager.MessageTag.Battle);

		// Slots past the message count are blanked, so with two messages labels 2 to 4 are
		// emptied; with none, label 0 gets a localized placeholder.
		5.Times(i => {
			var text = msg.Count <= i ? string.Empty : msg[i].text;
			transform.FindChild(i + "").GetComponent<UILabel>().text = text;
		});

		if (msg.Count == 0) {
			transform.FindChild("0").GetComponent<UILabel>().text = LanguageManager.getString(334);
		}
	}
}
