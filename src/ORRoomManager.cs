using UnityEngine;
using System.Collections;

public class ORRoomManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Only the master writes room properties, and it does so every frame.
		if (PhotonNetwork.isMasterClient) {
			setRoomProperties ();
		}
	}

	void setRoomProperties() {
		if (Mission.selectedData != null) {
			PhotonNetwork.room.SetCustomProperties (new ExitGames.Client.Photon.Hashtable() {
				{"isWaiting", true},
				{"missionId", Mission.selectedData.Id}
			});
		}

	}
}
