using UnityEngine;
using System.Collections;

/// <summary>
/// server system
/// </summary>
public class OROnlineManager : MonoBehaviour {
	
	public delegate void ErrorDelegate(string errormes);
	public ErrorDelegate ErrorDel;

	public delegate void SuccessDelegate();
	private SuccessDelegate onjoinedDel;
	
	public GameObject ORCharaManager;
	public GameObject ORManager;
	public GameObject ORPlayerInfoPrehab;
	public GameObject InformDialogPrehab;
	public GameObject DebugLog;

	public ArrayList PlayerInfo;

	private bool isConnectedOnce;

	private bool isConnectionErrorShowed;


	// Use this for initialization
	void Start () {
		isConnectedOnce = false;
		isConnectionErrorShowed = false;
		connectToServer();

		// Scenes are not synced by Photon here; each client loads its level on its own.
		PhotonNetwork.automaticallySyncScene = false;
		// Every networked Player that joins is routed to OnJoined so its character is set up
		// locally.
		Player.onNewPlayerJoinnedDelegate = OnJoined;

		PlayerInfo = new ArrayList();
	}
	
	// Update is called once per frame
	void Update () {
		if (PhotonNetwork.connectedAndReady) {				
			log (LanguageManager.getString(54));
		} 

		if (PhotonNetwork.insideLobby) {
			log (LanguageManager.getString(55));
		} 

		if (PhotonNetwork.inRoom){
			log (LanguageManager.getString(56) + "[" + PhotonNetwork.room.name + "]" );
		}

		// The error shows at most once per outage; if the link comes back within 3 seconds the
		// flag is cleared so a later drop can show it again.
		if (isConnectedOnce && !PhotonNetwork.connected  && !isConnectionErrorShowed) {
			isConnectionErrorShowed = true;
			SimpleTimer.setTimer(3f, delegate() {
				if (!PhotonNetwork.connected) {
					SimpleDialog.showDialog (InformDialogPrehab, LanguageManager.getString(58), delegate() {
						//back to menu
						Application.LoadLevel("Street");
					});
				} else {
					isConnectionErrorShowed = false;
				}
			});
		}

		// Destroyed info objects read as null in Unity and are dropped here before use.
		for (int i = PlayerInfo.Count - 1; i >= 0; i--) if ((GameObject)PlayerInfo[i] == null) PlayerInfo.RemoveAt (i);
		{
			// Each new ORPlayerInfo names itself "ORPlayerInfo" in Start; renaming it after adding
			// keeps Find from returning the same object twice.
			GameObject g = GameObject.Find ("ORPlayerInfo");
			if(g != null){
				PlayerInfo.Add(g);

				g.name = "ORPlayerInfo(Added)";
			}		
		}
		try{
			if(ORManager.GetComponent<ORManager> ().InstanceShortStatus != null){
				for (int i = PlayerInfo.Count - 1; i >= 0; i--) if ((GameObject)PlayerInfo[i] == null) PlayerInfo.RemoveAt (i);
				ShortStatus ss = ORManager.GetComponent<ORManager> ().InstanceShortStatus.GetComponent<ShortStatus> ();
				// All four slots are cleared each frame, so a player who left stops showing once
				// their object is gone.
				for(int i=0;i<4;i++){
					ss.SetNone (i);
				}

				foreach(GameObject g in PlayerInfo){				
					// The master client always shows as ready, whatever flag it sent.
					if(g.GetComponent<ORPlayerInfo>().IsReady || g.GetComponent<ORPlayerInfo>().IsMasterClient){						
						ss.SetReady(g.GetComponent<ORPlayerInfo>().Id);
					} else {
						ss.SetPreparing(g.GetComponent<ORPlayerInfo>().Id);
					}
				}
				
			}
		}catch{
			Debug.LogWarning("gameObject is null( harmless )");			
		}
	}
	
	/// <summary>
	/// Is everyone ready.
	/// </summary>
	/// <returns><c>true</c>, if everyone ready was ised, <c>false</c> otherwise.</returns>
	public bool IsEveryoneReady() {
		// Counts only ready flags against the room size, so a missing or late info object makes
		// this false.
		int numOfPlayers = PhotonNetwork.room.playerCount;
		int count = 0;
		foreach(GameObject g in PlayerInfo) {
			ORPlayerInfo orpi = g.GetComponent<ORPlayerInfo> ();
			if(orpi.IsReady) {
				count ++;
			}
		}

		if(numOfPlayers == count) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// log to display
	/// </summary>
	/// <param name="mes">Mes.</param>
	private void log(string mes){
		DebugLog.GetComponent<UILabel> ().text = mes;
	}

	/// <summary>
	/// show error dialog and disposed
	/// </summary>
	/// <param name="mes">Mes.</param>
	private void showError(string mes){
		if (ErrorDel != null) {
			ErrorDel(mes);
		}		
	}

	/// <summary>
	/// Connects to server.
	/// </summary>
	private void connectToServer(){
		// Retries every 4 seconds until connected and ready; once connected, the chain of timers
		// stops.
		if (PhotonNetwork.connectedAndReady) {
			return;
		}
		log (LanguageManager.getString(57));
		// "2.0.0" is the game version string; only clients with the same value are matched
		// together.
		PhotonNetwork.ConnectUsingSettings ("2.0.0");
		SimpleTimer.setTimer (4, connectToServer);
	}

	/// <summary>
	/// Creates the room.
	/// </summary>
	/// <param name="roomName">mission Id</param>
	public void CreateRoom(Mission.MissionData missionData, string roomName, SuccessDelegate sucdel){
		if (!PhotonNetwork.connectedAndReady) {
			return;
		}
		
		string roomname = roomName;
		
		RoomProperty rp = new RoomProperty (Mission.selectedData);

		this.onjoinedDel = sucdel;

		try{
			// Four players maximum; the room is visible and open on creation.
			if(!PhotonNetwork.CreateRoom(roomname, true, true, 4, rp.CustomRoomProperties, rp.PropsToListInLobby)) {
				showError(LanguageManager.getString(59));
			}
		}catch{
			//retry
			CreateRoom(missionData, roomName, sucdel);
		}
	}
	
	/// <summary>
	/// Joins the room.
	/// </summary>
	/// <param name="roomName">Room name.</param>
	public void JoinRoom(Mission.MissionData missionData, string roomName, SuccessDelegate sucdel){
		if (!PhotonNetwork.connectedAndReady) {
			return;
		}

		this.onjoinedDel = sucdel;

		log(LanguageManager.getString(60));
		if (!PhotonNetwork.JoinRoom (roomName,false)) {
			showError(LanguageManager.getString(61));
		}
		return;
	}

	/// <summary>
	/// Joins the random room.
	/// </summary>
	public void JoinRandomRoom(Mission.MissionData missionData, SuccessDelegate sucdel){
		if (!PhotonNetwork.connectedAndReady) {
			return;
		}
		
		this.onjoinedDel = sucdel;

		RoomProperty rp = new RoomProperty (Mission.selectedData);
		
		// The zero is the expected max players, so any room size matches; a room matches only if
		// its missionId equals the selected mission.
		PhotonNetwork.JoinRandomRoom (rp.CustomRoomProperties, 0);
	}

	/// <summary>
	/// Plays the again.
	/// </summary>
	public void PlayAgain(SuccessDelegate sucdel) {
		this.onjoinedDel = sucdel;
		OnJoinedRoom ();
	}

	/// <summary>
	/// Toggles the room visiblity.
	/// </summary>
	/// <returns><c>true</c>, if now visibale, <c>false</c> otherwise.</returns>
	public bool ToggleRoomVisiblity() {
		if(!PhotonNetwork.inRoom || !PhotonNetwork.isMasterClient) {
			return false;
		}

		PhotonNetwork.room.visible = !PhotonNetwork.room.visible;
		return PhotonNetwork.room.visible;
	}

	public void OnConnectedToPhoton(){
		Debug.Log ("connected");
		isConnectedOnce = true;
	}

	public void OnPhotonJoinRoomFailed(){
		showError(LanguageManager.getString(61));
	}

	public void OnPhotonRandomJoinFailed(){
		// no matching rooms r found.
		CreateRoom (Mission.selectedData, ScreenUtil.generateUniqueId (5), onjoinedDel);
	}
	
	//join room success
	public void OnJoinedRoom (){
		// onjoinedDel must have been set by CreateRoom, JoinRoom, JoinRandomRoom or PlayAgain
		// first; it is not checked for null.
		onjoinedDel();
		// playerCount-1 is this player's slot: with 3 players in the room the newcomer takes slot
		// 2.
		ORCharaManager.GetComponent<ORCharaManager> ().InitializeMyInstance(CharacterParams.myChara().prehabName(), PhotonNetwork.room.playerCount-1);
		GameObject ror = PhotonNetwork.Instantiate ("ORPlayerInfo", new Vector3(0,0), new Quaternion(), 0);
		ror.GetComponent<ORPlayerInfo> ().IsMine = true;

		/// set buttons and ui
		//
		ORManager.GetComponent<ORManager> ().setPUN ();

	}


	/// <summary>
	/// Raises the joined event.
	/// </summary>
	/// <param name="g">PlayerInfo gameObject</param>
	public void OnJoined(GameObject g) {
		try{
			ORCharaManager.GetComponent<ORCharaManager> ().InitializeOtherInstance(g);
		}catch{
		}
	
	}



	//when application is paused, disconnect
	public void OnApplicationPause(bool status){
		Debug.LogWarning ("Application paused, disconnecting from photoncloud...");
		// Pausing always drops the connection; the Update check then sends the player back to
		// Street.
		PhotonNetwork.Disconnect ();

	}
}
