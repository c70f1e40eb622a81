/*
 * Runs the online lobby scene. On a first visit it walks the player through slide-in dialogs to
 * create a room, join one by name or join a random one. On a rematch it reuses the current room
 * and lets the master client pick a new mission. Once in a room it shows the room panels, and a
 * tap on a character opens that character's status while the camera flies to it. Mission changes
 * reach every client through the ChangeRoom RPC.
 */
using UnityEngine;
using System;
using ExitGames.Client.Photon;

public class ORManager : MonoBehaviour {
	
	public static ORManager manager;
	
	private static int viewID = 3209;

	public GameObject OROnlineManager;
	public GameObject ORCamera = null;
	public GameObject TouchBlock = null;
	public GameObject MissionSelect = null;
	private PUNMessagePeer peer;
	
	public bool DisturbStatus = false;
	public bool CanShowStatus = false;

	public bool IsPlayingAgain = false;
	public bool IsWaitingMasterSelect = false;
	public int OldMasterID = 0;

	public bool isNowChoice1 = true;
	
	private GameObject oldChoice;
	private GameObject statusWindow;

	//PREHABS
	public GameObject BackButton;

	public GameObject roomUpper;
	public GameObject roomLower;

	public GameObject InstanceShortStatus;

	public GameObject DialogPrehab;
	public GameObject Choices2Prehab;
	public GameObject InputFormPrehab;
	public GameObject StatusPrehab;
	public GameObject RoomUpperPrehab;
	public GameObject RoomLowerPrehab;
	public GameObject ShortStatusPrehab;
	public GameObject MissionSelectPrehab;
	public GameObject BlackPrehab;
	public GameObject notificationPrehab;

	public PhotonView PhotonView;

	void Awake()
	{
		ThreadUtil.Initialize ();
		OnlineManager.isMMOMode = false;
	}

	// Use this for initialization
	void Start () {
		DisturbStatus = false;
		manager = this;

		imobManager.setVisibleBannerAd (false);

		try
		{
			// Reading Id throws when no mission is selected; the catch then falls back to mission
			// code 1.
			print("mission id : " + Mission.selectedData.Id);
		}catch{
			Mission.selectedData = Mission.MissionData.getDataWithMissionCode(1);
			Debug.Log("MISSION DATA NOT FOUND (DEBUG)");
		}

		Mission.isOnlineMode = true;
		OROnlineManager.GetComponent<OROnlineManager> ().ErrorDel = showError;

		PhotonView.viewID = viewID;
		// A null room starts the room-choice dialogs; an existing room takes the rematch path
		// below.
		if (PhotonNetwork.room == null)
		{
			//IDLE状態から初回
			IsWaitingMasterSelect = false;
			IsPlayingAgain		  = false;
			showChoice1();
		}
		else
		{
			//再戦
			setPUN ();
			IsPlayingAgain = true;
			OROnlineManager.GetComponent<OROnlineManager> ().PlayAgain (() => { 
				showRoomUI ();
				// The mission is cleared so that a new one must be chosen; only the master client
				// gets the mission picker.
				Mission.selectedData = null;
				if(PhotonNetwork.isMasterClient) showMissionSelect();
			});
		}
	}

	public void setPUN(){
		PUNMessagePeer.Initialize ();
	}

	// Update is called once per frame
	void Update () {
		if(CanShowStatus && !DisturbStatus){
			// Status opens only while CanShowStatus is set and DisturbStatus is clear; showStatus
			// clears CanShowStatus until the status window is destroyed.
			if(Input.GetMouseButtonDown(0)){
				Vector3 pos = Input.mousePosition;
				Ray ray = ORCamera.GetComponent<Camera>().ScreenPointToRay( pos );
				RaycastHit hit;
				if(Physics.Raycast(ray.origin,ray.direction, out hit, Mathf.Infinity)){
					string target_name = hit.collider.gameObject.name;
					if(target_name.StartsWith("online_player")){
						//StartPointは1から
						GameObject target = hit.collider.gameObject;
						int StartPoint = 1;
						// Names come from ORCharaManager's ordering, so online_player_2 gives 3,
						// which ORCamera.moveTo maps to cameraPos[2].
						StartPoint = int.Parse(target.name.Replace("online_player_","")) + 1;
						Debug.Log("touched" + StartPoint);
						PlayerParameters param = target.GetComponent<Player>().param;
						ORCamera.GetComponent<ORCamera>().moveTo(StartPoint);
						showStatus (param);
					}
				}
			}
		}
	}

	void showError(string error){
		SimpleDialog.showDialog (DialogPrehab, error, null, null);
	}

	#region RoomUIs
	void hideChoice(GameObject g){
		// Outgoing dialogs slide toward (-1,0) while new ones arrive from (-1,0); OnClickBack
		// reverses both to (1,0).
		g.GetComponent<ORDialog> ().HideAndDestroy (new Vector2(-1,0));
	}

	/// <summary>
	/// Step one: the first button leads to naming a new room, the second to the join choices.
	/// </summary>
	void showChoice1(){
		BackButton.SetActive(true);
		isNowChoice1 = true;
		oldChoice = Choices2.Show (Choices2Prehab, LanguageManager.getString (45), LanguageManager.getString (46),
		                          new Vector2 (-1, 0), showChoice2a, showChoice2b);
	}

	void showChoice2a(){
		isNowChoice1 = false;
		BackButton.SetActive(true);
		hideChoice (oldChoice);
		oldChoice = InputForm.Show (InputFormPrehab, LanguageManager.getString (47), new Vector2 (-1, 0),createRoom);
	}

	/// <summary>
	/// The first button asks for a room name to join, and the second joins a random room.
	/// </summary>
	void showChoice2b(){
		isNowChoice1 = false;
		BackButton.SetActive(true);
		hideChoice (oldChoice);
		oldChoice = Choices2.Show (Choices2Prehab, LanguageManager.getString (48), LanguageManager.getString (49),
		                           new Vector2 (-1, 0), showChoice3, joinRandomRoom);
	}

	void showChoice3(){
		isNowChoice1 = false;
		BackButton.SetActive(true);
		hideChoice (oldChoice);
		oldChoice = InputForm.Show (InputFormPrehab, LanguageManager.getString (50),new Vector2 (-1, 0),joinRoom);
	}

	public void OnClickBack(){
		// Back on the first step disconnects, which OnDisconnectedFromPhoton answers by loading
		// the Street scene; on any other step it returns to step one.
		if (isNowChoice1) {
						PhotonNetwork.Disconnect ();
				} else {
			BackButton.SetActive(true);
			oldChoice.GetComponent<ORDialog>().HideAndDestroy (new Vector2(1,0));
			isNowChoice1 = true;
			oldChoice = Choices2.Show (Choices2Prehab, LanguageManager.getString (45), LanguageManager.getString (46), new Vector2 (1, 0), showChoice2a, showChoice2b);
				}
	}
	#endregion

	#region JoinandCreateRoom

	void createRoom(string roomname){
		if (isRoomNameProper (roomname)) {
						OROnlineManager.GetComponent<OROnlineManager> ().CreateRoom (Mission.selectedData, roomname, onJoinedRoom);
				} else {
			SimpleDialog.showDialog (DialogPrehab, LanguageManager.getString (51), null, null);
				}
	}

	/// <summary>
	/// Accepts only non-empty names made wholly of letters as Char.IsLetter judges them: "room"
	/// passes, while "room1" and "my room" fail.
	/// </summary>
	bool isRoomNameProper(string roomname){
		if (string.IsNullOrEmpty (roomname)) {
						return false;
				}
		if (roomname == string.Empty) {
						return false;
				}
		foreach (Char c in roomname) {
			if(!Char.IsLetter(c)){
				return false;
			}
		}
		return true;
	}

	void joinRoom(string roomname){
		OROnlineManager.GetComponent<OROnlineManager> ().JoinRoom (Mission.selectedData,roomname,onJoinedRoom);
	}

	void joinRandomRoom(){
		OROnlineManager.GetComponent<OROnlineManager> ().JoinRandomRoom (Mission.selectedData,onJoinedRoom);
	}
	#endregion

	#region RoomUIShow
	/// <summary>
	/// Shared by create, join and random join once a room is entered; it hides the back button and
	/// the last dialog and allows status taps.
	/// </summary>
	void onJoinedRoom(){
		
		BackButton.SetActive (false);
		hideChoice (oldChoice);
		
		CanShowStatus = true;
		
		showRoomUI ();
	}
	
	void showRoomUI(){
		if (IsPlayingAgain) {
						// Only on a rematch does the upper panel get showMissionSelect as its
						// second callback.
						roomUpper = RoomUpper.CreateAndShow (RoomUpperPrehab, toggleRoomVisiblity, showMissionSelect);
				} else {
						roomUpper = RoomUpper.CreateAndShow (RoomUpperPrehab, toggleRoomVisiblity, null);
				}

		roomLower = RoomLower.CreateAndShow (RoomLowerPrehab);

		InstanceShortStatus = ShortStatus.CreateAndShow (ShortStatusPrehab);
	}

#endregion

	public void OnDisconnectedFromPhoton(){
		Application.LoadLevel ("Street");
	}

	void toggleRoomVisiblity(){
		OROnlineManager.GetComponent<OROnlineManager> ().ToggleRoomVisiblity ();
	}

	void showMissionSelect(){
		PUNMessagePeer peer = PUNMessagePeer.peer;
		MSManager.CALLFROMLOBBY = true;

		MissionSelect = (GameObject)Instantiate (MissionSelectPrehab);	
		// When a mission is chosen in the picker, the master writes it into the room properties,
		// sends the ChangeRoom RPC to everyone including itself, and reopens and shows the room.
		MissionSelect.GetComponent<MSManager> ().OnlineRoomDel = delegate {
			Mission.MissionData data = Mission.selectedData;
			
			OROnlineManager OMManager = OROnlineManager.GetComponent<OROnlineManager>();

			RoomProperty rp = new RoomProperty(Mission.selectedData);
			PhotonNetwork.room.SetCustomProperties (rp.CustomRoomProperties);
			PhotonNetwork.room.SetPropertiesListedInLobby (rp.PropsToListInLobby);
			Debug.Log ("SendNewroom");
			PhotonView.RPC ("ChangeRoom", PhotonTargets.All, Mission.selectedData.Id);
			PhotonNetwork.room.open = true;
			PhotonNetwork.room.visible = true;
		};
	}

	void setCameraDefault(){
		// Position 0 is the only target for which ORCamera fires its callback, so the short status
		// reappears once the camera is back.
		ORCamera.GetComponent<ORCamera>().moveTo(0, onCameraMoved);
		roomUpper.GetComponent<RoomUpper> ().Show ();
		roomLower.GetComponent<RoomLower> ().Show ();
	}

	void onCameraMoved(){
		InstanceShortStatus.GetComponent<ShortStatus> ().Show ();
	}

	void onStatusDestroyed(){
		CanShowStatus = true;
	}

	/// <summary>
	/// Does nothing when no status window is open; otherwise it clears CanShowStatus before forcing
	/// the window closed.
	/// </summary>
	public void ForceStatusDestroy(){
		if (statusWindow == null) {
			return;
		}
		CanShowStatus = false;
		statusWindow.GetComponent<ORStatus> ().Forcefinishable ();
		statusWindow.GetComponent<ORStatus> ().HideAndDestroy ();
	}
	
	void showStatus(PlayerParameters param){
		statusWindow = ORStatus.ShowStatus (StatusPrehab, param, setCameraDefault, onStatusDestroyed);
		CanShowStatus = false;
		roomUpper.GetComponent<RoomUpper> ().Hide ();
		roomLower.GetComponent<RoomLower> ().Hide ();
		InstanceShortStatus.GetComponent<ShortStatus> ().Hide ();
	}

	#region RPC
	[RPC]
	public void ChangeRoom(int missionId){
				// Runs on every client; the server lookup is asynchronous, so the mission, the
				// cleared ready flag and the notification change only when the reply arrives.
				new Server.Request<string> ().SendreqAsync ("getQuestById,id=" + missionId, (obj) => {
			// A mission of the game's own (no quest of that id on the server) comes from its data.
			Mission.selectedData = obj == null ? Mission.MissionData.getDataWithMissionCode(missionId) : new Mission.MissionData((string)obj);
			roomLower.GetComponent<RoomLower>().IsReady = false;
			NotificationDialog.show(notificationPrehab,LanguageManager.getString(52) + Mission.selectedData.MissionName + LanguageManager.getString(53),3,0);
		});
	}

	#endregion
	
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
	}
}
