/*
 * Joins or hosts a Photon room for an online mission and spawns the local player once inside.
 * Awake registers the static manager and calls Connect when Mission.isOnlineMode is true, unless
 * isMMOMode is set. Connect retries every 0.1 seconds until Photon is ready, then creates roomName
 * as master client or joins it otherwise. Photon then calls OnJoinedRoom, which spawns the player
 * and, on the master client, marks the room as no longer waiting.
 */
using UnityEngine;
using System.Collections;

public class OnlineManager : MonoBehaviour {
    public const bool isOnlineModeTest = false;
	public static bool isMMOMode = true;
	public UILabel OnlineStatus;
	public static string roomName;
	public static bool isMasterClient;

	public static int roomMemberNum;
	public static OnlineManager manager;
	public void Awake(){
		OnlineStatus = GameObject.Find ("OnlineStatus").GetComponent<UILabel> ();
		manager = this;
		// With isMMOMode true, as initialised, Awake starts no connection.
		if(isMMOMode) return;
        if (Mission.isOnlineMode) {
            print("OnlineMode = true");
            Connect();
		}else{
			print("OnlineMode = false");
		}
	}
	void Connect(){
		print ("connect..");
		// Each retry while not ready calls ConnectUsingSettings again before scheduling the next
		// attempt.
		if (!PhotonNetwork.connectedAndReady) {
			print ("photon is not ready...");
            PhotonNetwork.ConnectUsingSettings("2.0.0");

            SimpleTimer.setTimer(0.1f, ()=>{
                    Connect();
            });
		}else{
			if(isMasterClient){
				print ("try to create room");
				RoomProperty props = new RoomProperty(Mission.selectedData);
				PhotonNetwork.CreateRoom (roomName, false, true, 4,props.CustomRoomProperties,props.PropsToListInLobby);
			}else{
				print ("try to join room");
				PhotonNetwork.JoinRoom(roomName,false);
			}
		}
	}

	public void OnJoinedRoom(){
		print ("join room succeeded");
		createMe ();
		PhotonNetwork.automaticallySyncScene = true;
        if (PhotonNetwork.isMasterClient) {
            Debug.Log("[OnlineManager] Update Room Info.");
            ExitGames.Client.Photon.Hashtable customProps = new ExitGames.Client.Photon.Hashtable { { "isWaiting", false }, { "missionId", Mission.selectedData.Id } };
            PhotonNetwork.room.SetCustomProperties(customProps);
        }
	}
	public void createMe(){
        Debug.Log("CreateMe");
		PlayerParameters playerParams = PlayerParameters.myParam();
		Transform t = GetGeneratePosition ();
		GameObject Player = PhotonNetwork.Instantiate (playerParams.character.prehabName (), t.position, t.transform.rotation, 0);
		Player.transform.parent = t.parent;
		Player.name = "player";
	}

	/// <summary>
	/// Moves the found pos_Chara transform itself and returns it, so offsets add up across calls;
	/// the random x and z only set a horizontal direction, and the step is Random.value * 5, from 0
	/// to 5 units.
	/// </summary>
	public static Transform GetGeneratePosition(){
		Transform t = GameObject.Find ("pos_Chara").transform;
		t.position += (new Vector3(Random.value * 1000 - 500,0,Random.value * 1000 - 500)).normalized * Random.value * 5;
		return t;
	}

    public void OnPhotonJoinRoomFailed() {
		print("join room failed");
        // A failed join retries the whole Connect path after 0.1 seconds.
        SimpleTimer.setTimer(0.1f, () => {
                Connect();
        });
		
	}
	public void OnCreatedRoom(){
		print("create room succeeded");
	}

	public void Update() {
		if(PhotonNetwork.inRoom) {
			if(PhotonNetwork.isMasterClient ) {
				OnlineStatus.text = "I am MasterClient /RoomName: " + PhotonNetwork.room.name;
			} else if( PhotonNetwork.isNonMasterClientInRoom ) {
				OnlineStatus.text = "I am NormalClient";
			} else {
				OnlineStatus.text = "Not connected..." + PhotonNetwork.connectionStateDetailed;
			}
		}
	}
}
