/*
 * Runs the mission and quest selection screen. It builds a scroll list from the local missions or
 * from quests fetched from the server. From there it slides through an online/offline choice
 * window and a detail window, then checks stamina and starts the game. Other screens call back
 * through the static manager field. CALLFROMLOBBY switches between the street context and the
 * lobby context. The street context takes over the camera, uses StreetManager's stamina bar and
 * loads scenes. The lobby context keeps its own stamina bar, toggles RoomUpper and hands off
 * through OnlineRoomDel. Slid-out windows are destroyed later by looking up their names.
 */
using System;
using System.Linq;
using UnityEngine;

using GAuth;


public class MSManager : MonoBehaviour {
	
	/// <summary>
	/// The visible list. Each tab switch destroys it and adds a fresh ScrollPrehab child under
	/// MainWindow.
	/// </summary>
	internal GameObject CurrentScrollView;
	
	private GameObject MissionButton;
	private GameObject QuestButton;
	private GameObject MainWindow;
	
	public GameObject ScrollPrehab;
	public GameObject DetailWindowPrehab;
	public GameObject OnlineSelectPrehab;
	public GameObject BlackPrehab;
	public GameObject staminaBarPrehab;
	public GameObject questionPrehab;
	public GameObject informPrehab;
	
	private bool IsDetailShowing;
	private bool IsOSShowing;
	
	public M.Lambda OnlineRoomDel;

	private StaminaBar staminaBar;

	public static MSManager manager;

	public static bool CALLFROMLOBBY = false;
	
	/// <summary>
	/// Stays null until a getQuest response is parsed. OnClickQuest treats null as "not fetched
	/// yet", so a failed fetch is requested again on the next click.
	/// </summary>
	private Mission[] quests;
	private Mission[] missions;

	private GameObject close;
	
	/// <summary>
	/// Helper transform that Update places at camera_pos and aims at sign_pos; the main camera
	/// eases toward it.
	/// </summary>
	private GameObject dammy;

	private bool isOnline;
	
	/// <summary>
	/// Set by the Photon failure callbacks and polled by the FlagTimer in drawQuests.
	/// </summary>
	private bool photonFailed;
	
	public void Start(){
		
		PlayerMarker.isDisabled = true;
		
		dammy = GameObject.Find("dammy");
		
		// MissionChoice, OnlineSelect and DetailWindow reach this instance through this static
		// reference.
		manager = this;
		
		MissionButton = Player.findObject(transform,"Mission");
		QuestButton = Player.findObject(transform,"Quest");
		MainWindow = Player.findObject(transform,"MainWindow");
		
		// Street camera control and finger input stay off while the window is open; closeMission
		// turns them back on.
		if(!CALLFROMLOBBY){
			Camera.main.GetComponent<CameraWork>().enabled = false;
			FingerManager.manager.enabled = false;
		}
		
		missions = Mission.allMissions().ToArray();
		
		close = GameObject.Find("close");
		EventDelegate.Add(close.GetComponent<UIButton>().onClick, closeMission);
		
		ScrollManager.missions = missions;
		ScrollManager.selectType = ScrollManager.SELECT_TYPE_MISSION;
		CurrentScrollView = NGUITools.AddChild(MainWindow, ScrollPrehab);
		if(CALLFROMLOBBY){
			CurrentScrollView.GetComponent<ScrollManager>().CALLFROMLOBBY = true;
		}else{
			CurrentScrollView.GetComponent<ScrollManager>().CALLFROMLOBBY = false;
		}
		
		// The mission list is shown first, so its tab is greyed out.
		disableButton(MissionButton);
		quests = null;
		
		
		//表示/非表示
		questionBtn.show(
			"exp_mission",
			questionBtn.SHOW_POSITION_RIGHT_MIDDLE,
			delegate(){
				if(CurrentScrollView != null){
					CurrentScrollView.SetActive(false);
				}
			},
			delegate(){
				if(CurrentScrollView != null){
					CurrentScrollView.SetActive(true);
				}
			}
		);
		
		// In the lobby the quest tab opens at once, which starts the server fetch.
		if(CALLFROMLOBBY){
			OnClickQuest();
		}
	}
	
	
	private void onGetInfo(object obj){
		// The request has answered, so the version-expired handler registered in OnClickQuest is
		// removed.
		NowLoading.versionExpiredDelegate = null;
		if(obj != null){
			// The response holds quest records joined by "<BR>", so "a<BR>b" gives two quests. A
			// null response leaves quests null, and drawQuests then shows an error dialog that
			// returns to the mission list.
			string[] questStrs = ((string)obj).Split(new string[]{"<BR>"},StringSplitOptions.None);
			quests = new Mission[questStrs.Length];
			
			int k = 0;
			foreach(string str in questStrs){
				quests[k] = new Mission(new Mission.MissionData(str));
				Debug.Log("Mission - " + k + " - item");
				for(int i = 0 ; i < 50 ; i++){
					String item = string.Empty;
					foreach(int j in quests[k].Data.RewardItems.rewards.list){
						item += (j + "/");
					}
				}
				k ++;
			}
			
		}else{
			quests = null;
		}
		
		drawQuests();
	}
	
	
	private void onVersionExpired(){
		NowLoading.versionExpiredDelegate = null;
		
		// Both dialog buttons go back to the mission list.
		SimpleDialog.showDialog(informPrehab,LanguageManager.getString(33),OnClickMission,OnClickMission);
	}
	
	
	private void closeMission(){
		PlayerMarker.isDisabled = false;
		
		// Outside the lobby, camera, input and the street window state are restored after the
		// screen is destroyed.
		Destroy(gameObject);
		if(!CALLFROMLOBBY){
			Camera.main.GetComponent<CameraWork>().enabled = true;
			FingerManager.manager.enabled = true;
			StreetManager.manager.onDismissedWindow();
		}
	}
	
	
	public void Update(){
		
		if(!CALLFROMLOBBY){
			dammy.transform.position = GameObject.Find("camera_pos").transform.position;
			dammy.transform.LookAt(GameObject.Find("sign_pos").transform.position);
			// Each frame the camera covers 2*deltaTime of the remaining gap. At 60 fps that is
			// about 3.3% per frame, so it approaches the target smoothly without overshooting.
			Camera.main.transform.position = (dammy.transform.position - Camera.main.transform.position) * Time.deltaTime * 2 + Camera.main.transform.position;
			Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, dammy.transform.rotation, Time.deltaTime * 2);
		
		}
		
		if(CurrentScrollView != null && CurrentScrollView.GetComponent<ScrollManager>().isMoving){
			// Pins the list's vertical anchor offset at 0.045 while it slides, the same value
			// showOnlineSelect sets.
			CurrentScrollView.GetComponent<UIAnchor>().relativeOffset = new Vector2(CurrentScrollView.GetComponent<UIAnchor>().relativeOffset.x,0.045f);
		}
	}
	
	public void OnClickExterior(){
		
		PlayerMarker.isDisabled = false;
		
		// The list is destroyed before the dialog. Cancelling rebuilds it through OnClickMission.
		Destroy(CurrentScrollView);
		
		SimpleDialog.showDialog(questionPrehab,LanguageManager.getString(284),delegate(){

			
			SimpleHttp.Get("http://api.game.example/status/mmo", null, (string s)=>{
				Debug.Log("[MMOStatus] fetched : " + s);
				KSParser.PSValue result = KSParser.Parse(s);
				
				string status =  result.Get("status").ToString();
				Debug.Log("[MMOStatus] status : " + status);
				// On "ok" the scene loaded depends on whether outdoor report data exists. Any
				// other status shows the server message stored under "message_" plus the current
				// language name.
				if(status == "ok"){
					if(OutdoorReport.isReportDataExisting){
						Application.LoadLevel("OutdoorSelecter");
					}else{
						Application.LoadLevel("Prepare");
					}
				}else{
					SimpleDialog.showDialog(SimpleDialog.DialogType.Inform,
						result.Get("message_" + LanguageManager.LANG_NAMES[LanguageManager.nowLanguage]).ToString(),
						null,
						null
					);
				}
				
			},(GAuth.Client.HTTPError e)=>{
				Debug.LogError("[MMOStatus] error:" + e.body);
				
				// A failed HTTP request shows a generic notice and leaves the player on the empty
				// screen.
				SimpleDialog.showDialog(SimpleDialog.DialogType.Inform,
					LanguageManager.getString(78),
					null,
					null
				);
				
			});
			
		},OnClickMission);
	}
	
	
	public void OnClickQuest(){
		Destroy(CurrentScrollView);
		// Cached quests are redrawn without another request.
		if(quests == null){
			NowLoading.versionExpiredDelegate = onVersionExpired;
			new Server.Request<string>().SendreqAsync("getQuest", onGetInfo);
		}else{
			drawQuests();
		}
		disableButton(QuestButton);
		
		// In the lobby the mission tab stays disabled from Start, so only quests can be browsed.
		if(CALLFROMLOBBY)return;
		
		enableButton(MissionButton);
	}
	
	public void drawQuests(){
		if(quests == null){
			SimpleDialog.showDialog(informPrehab,LanguageManager.getString(34),OnClickMission,OnClickMission);
			return;
		}
		// Outside the lobby it briefly connects to Photon to read the room list for player counts;
		// the lobby path draws without counts.
		if(!CALLFROMLOBBY){
			var nowLoading = NowLoading.show();
			photonFailed = false;
			PhotonNetwork.ConnectUsingSettings("2.0.0");
			// Waits until insideLobby turns true, or until the connection fails, in which case the
			// list is drawn without player counts.
			FlagTimer.Set(()=>(PhotonNetwork.insideLobby || photonFailed), ()=>{
				if(photonFailed){
					nowLoading.end();
					_drawQuests();
					return;
				}
				ListX<RoomInfo> rooms = PhotonNetwork.GetRoomList().ToListX();
				Debug.Log("[MSManager] inside Lobby: " + rooms.Count);
				nowLoading.end();
				_drawQuests(rooms);
				Debug.Log("[MSManager] photon view disconnected");
				// Only the room list was needed, so the connection is closed right after drawing.
				PhotonNetwork.Disconnect();
			});
		}else{
			_drawQuests();
		}
	}
	
	private void OnFailedToConnectToPhoton(){
		// Called by Photon by name when connecting fails; it only sets the flag polled in
		// drawQuests.
		photonFailed = true;
	}
	
	private void OnConnectionFail(){
		photonFailed = true;
	}
	
	private void _drawQuests(ListX<RoomInfo> rooms = null){
		// The static inputs are assigned before the prefab is added. A null rooms value means no
		// player counts are shown.
		ScrollManager.missions = quests;
		ScrollManager.rooms = rooms;
		ScrollManager.selectType = ScrollManager.SELECT_TYPE_QUEST;
		CurrentScrollView = NGUITools.AddChild(MainWindow, ScrollPrehab);
		if(CALLFROMLOBBY){
			CurrentScrollView.GetComponent<ScrollManager>().CALLFROMLOBBY = true;
		}else{
			CurrentScrollView.GetComponent<ScrollManager>().CALLFROMLOBBY = false;
		}
	}
	
	
	public void OnClickMission(){
		Destroy(CurrentScrollView);
		ScrollManager.missions = missions;
		ScrollManager.selectType = ScrollManager.SELECT_TYPE_MISSION;
		CurrentScrollView = NGUITools.AddChild(MainWindow, ScrollPrehab);
		
		if(CALLFROMLOBBY){
			CurrentScrollView.GetComponent<ScrollManager>().CALLFROMLOBBY = true;
		}else{
			CurrentScrollView.GetComponent<ScrollManager>().CALLFROMLOBBY = false;
		}
		
		disableButton(MissionButton);
		enableButton(QuestButton);
	}
	
	
	private void enableButton(GameObject b){
		b.GetComponent<UIButton>().enabled = true;
		b.GetComponent<UIWidget>().alpha = 1;
	}
	
	private void disableButton(GameObject b){
		b.GetComponent<UIButton>().enabled = false;
		b.GetComponent<UIWidget>().alpha = 0.5f;
	}
	
	
	public void StartGame(bool isOnline){
		
		this.isOnline = isOnline;
		
		// Only online play with a stamina cost asks for confirmation. Cancelling goes through
		// abortStartGame so the detail window accepts clicks again.
		if(Mission.selectedData.Stamina > 0 && isOnline){
			if(LanguageManager.nowLanguage == LanguageManager.LANG_JA){
				SimpleDialog.showDialog(questionPrehab,"スタミナを" + Mission.selectedData.Stamina + "消費して、クエストを受注しますか？",StaminaCheck,abortStartGame);
			}else{
				SimpleDialog.showDialog(questionPrehab,LanguageManager.getString(35)+ " (" + LanguageManager.getString(39) + ":" + Mission.selectedData.Stamina + ")",StaminaCheck,abortStartGame);
			}
		}else{
			StartGameConfirm();
		}
	}
	
	private void StaminaCheck(){
		
		// Asks the server for current stamina. A reply that does not parse as an integer lands in
		// the catch branch. With a cost of 10, a reply of "8" shows the not-enough dialog. Both
		// failure paths clear DetailWindow.isInTransition.
		new Server.Request<string>().SendreqAsync("getStamina,id="+Server.Player.myPlayer().playerid,(object res)=>{
			try{
				int stamina = int.Parse((string)res);
				if(stamina >= Mission.selectedData.Stamina){
					StartGameConfirm();
				}else{
			DetailWindow.isInTransition = false;
					SimpleDialog.showDialog(informPrehab,LanguageManager.getString(37),abortStartGame,abortStartGame);
				}
			}catch{
			DetailWindow.isInTransition = false;
				SimpleDialog.showDialog(informPrehab,LanguageManager.getString(38),abortStartGame,abortStartGame);
			}
		});
	}
	
	private void abortStartGame(){
			DetailWindow.isInTransition = false;
	}
	
	
	public void StartGameConfirm(){
		
		PlayerMarker.isDisabled = false;
		
		// The lobby skips the blackout and hands over at once.
		if(CALLFROMLOBBY){
			onlinePlay();
			return;
		}
		
		if(isOnline){
			ScreenUtil.blackOut(BlackPrehab,1f,0,onlinePlay);
		}else{
			ScreenUtil.blackOut(BlackPrehab,1f,0,offlinePlay);
		}
	}
	
	
	private void offlinePlay(){
		ScreenUtil.destroyAndReleaseAll();
		// Quests and mission Id 0 load a numbered stage scene; stageNo 3 gives "Main_3". Other
		// missions load "Story".
		if(Mission.selectedData.isQuest || Mission.selectedData.Id == 0){
			Application.LoadLevel("Main_" + Mission.selectedData.stageNo);
		}else{
			Application.LoadLevel("Story");
		}
	}
	
	
	private void onlinePlay(){
		
		if(!CALLFROMLOBBY){
			ScreenUtil.destroyAndReleaseAll();
			Application.LoadLevel("OnlineRoom");
		}else{
			// In the lobby the screen stays loaded. The stamina bar and detail window are removed,
			// then the lobby callback runs with no arguments.
			if(staminaBar != null){
				Destroy(staminaBar);
			}
			deleteDetail();
			OnlineRoomDel(new object[0]);
		}
	}
	
	public void backFromOnline(){
		if(!CALLFROMLOBBY){
			StreetManager.manager.staminaBar.dismiss();
		}else{
			ORManager.manager.roomUpper.GetComponent<RoomUpper>().Show();
			staminaBar.dismiss();
		}
		IsOSShowing = false;
		MainWindow.SetActive(true);
		// MainWindow slides back in. After 1.4 s the list is rebuilt for the same tab and the
		// choice window is deleted.
		ScreenUtil.moveUI(MainWindow,new Vector2(1f,0),1f,ScreenUtil.CURVEMODE_EASEOUT,false,0.3f,true,true);
		if(ScrollManager.selectType == ScrollManager.SELECT_TYPE_QUEST){
			SimpleTimer.setTimer(1.4f,OnClickQuest);
		}else{
			SimpleTimer.setTimer(1.4f,OnClickMission);
		}
		SimpleTimer.setTimer(1.4f,deleteOnline);
	}
	
	public void backFromDetail(){
		
		print("show detail");
		if(!CALLFROMLOBBY){
			StreetManager.manager.staminaBar.show(false);
		}else{
			staminaBar.show(false);
			ORManager.manager.roomUpper.GetComponent<RoomUpper>().Hide();
		}
		IsDetailShowing = false;
		// Brings back the choice window hidden by showDetail; the detail window is deleted once
		// its slide-out has had 1.4 s.
		GameObject os = OnlineSelect.nowOS.gameObject;
		os.SetActive(true);
		ScreenUtil.moveUI(os,new Vector2(1f,0),1f,ScreenUtil.CURVEMODE_EASEOUT,false,0.3f,true,true);
		SimpleTimer.setTimer(1.4f,deleteDetail);
	}

	public void showOnlineSelect(){
		// Guards against opening a second choice window until backFromOnline clears the flag.
		if(IsOSShowing)return;
		print("show");
		if(!CALLFROMLOBBY){
			StreetManager.manager.staminaBar.show(false);
		}else{
			if(staminaBar == null){
				// The lobby creates its own stamina bar on first use and reuses it afterwards.
				staminaBar = StaminaBar.show(staminaBarPrehab,false);
			}else{
				staminaBar.show(false);
			}
			ORManager.manager.roomUpper.GetComponent<RoomUpper>().Hide();
		}
		IsOSShowing = true;
		CurrentScrollView.GetComponent<UIAnchor>().runOnlyOnce = false;
		CurrentScrollView.GetComponent<UIAnchor>().enabled = true;
		CurrentScrollView.GetComponent<UIAnchor>().relativeOffset = new Vector2(0,0.045f);
		CurrentScrollView.GetComponent<UIScrollView>().ResetPosition();
		// isMoving makes Update keep the 0.045 offset pinned during the slide.
		CurrentScrollView.GetComponent<ScrollManager>().isMoving = true;
		ScreenUtil.moveUI(MainWindow,new Vector2(-1f,0),1f,ScreenUtil.CURVEMODE_EASEOUT,true,0,false,true);
		GameObject os = NGUITools.AddChild(GameObject.Find("UI Root"),OnlineSelectPrehab);
		os.GetComponent<OnlineSelect>().init(this);
		ScreenUtil.moveUI(os,new Vector2(-1f,0),1f,ScreenUtil.CURVEMODE_EASEOUT,false,0,true,true);
		// The name lets deleteOnline find the window.
		os.name = "SelectWindow";
	}
	
	public void showDetail(){
		if(!CALLFROMLOBBY){
			StreetManager.manager.staminaBar.dismiss();
		}else{
			ORManager.manager.roomUpper.GetComponent<RoomUpper>().Show();
			staminaBar.dismiss();
		}
		// The stamina bar is dismissed before this guard, so it is hidden even on a repeated call.
		if(IsDetailShowing)return;
		IsDetailShowing = true;
		ScreenUtil.moveUI(OnlineSelect.nowOS.gameObject,new Vector2(-1f,0),1f,ScreenUtil.CURVEMODE_EASEOUT,true,0,false,true);

		GameObject detail = NGUITools.AddChild(GameObject.Find("UI Root"),DetailWindowPrehab);
		// Initialize is deferred by 0.01 s instead of running inline after AddChild.
		SimpleTimer.setTimer(0.01f,delegate{
			detail.GetComponent<DetailWindow>().Initialize();
		});
		ScreenUtil.moveUI(detail,new Vector2(-1f,0),1f,ScreenUtil.CURVEMODE_EASEOUT,false,0,true,true);
		// The name lets deleteDetail find the window.
		detail.name = "DetailWindow";
	}
	
	private void deleteDetail(){
		GameObject dw = GameObject.Find("DetailWindow");
		if(dw != null){
			Destroy(dw);
		}
	}
	
	private void deleteOnline(){
		GameObject os = GameObject.Find("SelectWindow");
		if(os != null){
			Destroy(os);
		}
	}
}
