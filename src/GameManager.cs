/*
 * Runs one mission scene. Start loads the selected mission or a fallback and spawns the local
 * player offline; it then either starts at once or, online, freezes time and polls until every
 * room member has arrived. gameStart unfreezes time, spawns enemies and stamps startedTime. Update
 * derives the countdown from startedTime, refreshes the indicator and checks the mission's clear
 * and fail flags every frame. GameClear and GameOver lock themselves with flags, record the clear
 * time into Result.lastResult and schedule backScene, which loads the next scene; online, the
 * master ends the match for everyone once all players are down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager:MonoBehaviour
{
	public bool isDebugMode = false;
	/// <summary>
	/// While set, Update marks the local player as no-damage every frame once the game has started.
	/// </summary>
	public bool isNoDamageMode = false;
	/// <summary>
	/// Mission code loaded when Mission.selectedData is missing, so the scene can run without a
	/// selected mission.
	/// </summary>
	public int Debug_Mode_Mission_Id = 4;
	PlayerParameters param;
	private List<Story.GameSubTitle> subtitles;


	public Mission.MissionData mission;
	
	public GameObject tutorialPrehab;
	
	/// <summary>
	/// Set in Start, so it is null until this scene's Start has run.
	/// </summary>
	public static GameManager manager;
	
	public GameObject completePrehab;
	
	public GameObject failedPrehab;

	public GameObject reviveBtnPrehab;

	public GameObject giveupPrehab;

	public UILabel purpose;

	public UILabel indicator;
	
	/// <summary>
	/// Bit flags from the mission's story data, built from the three constants below; for example 5
	/// means clear by killing every titan and fail when time runs out.
	/// </summary>
	public int conditionType;
	public static int CONDITION_CLEAR_ALL_TITAN = 1;
	public static int CONDITION_CLEAR_TIME_UP = 2;
	public static int CONDITION_GAMEOVER_TIME_UP = 4;
	
	
		
	/// <summary>
	/// Mission length in seconds; Update subtracts the time since startedTime and clamps the result
	/// at zero.
	/// </summary>
	public int timeleft;
	
	public float startedTime;
	
	/// <summary>
	/// isGameCleared and isGameOvered are one-shot locks checked at the top of GameClear and
	/// GameOver; Revive clears isGameOvered so the player can fail again.
	/// </summary>
	public bool isGameCleared = false;
	
	public bool isGameOvered = false;
	
	public bool isGameStarted = false;
	
	public bool isMasterGameOver = false;
	
	public GameObject blackPrehab;

	public GameObject QuestionPrehab;

	public GameObject informPrehab;

	public GameObject purchasePrehab;
	
	/// <summary>
	/// Filled by CheckPlayer with every Player found under the scene roots; Update's down count
	/// walks it.
	/// </summary>
	public List<Player> PlayerList = null;
	
	public bool isTutorial = false;
	
	public GameObject goal;
	
	public static Vector3 MapCenter;
	
	public static void reset(){
		EnemyManager.reset();
		CameraWork.reset();
	}
	
	
	/// <summary>
	/// Scenes whose name starts with Main are always played outside MMO mode, whatever an earlier
	/// scene set.
	/// </summary>
	void Awake(){
		//Initialize Threading
		ThreadUtil.Initialize();
		
		
		if(Application.loadedLevelName.StartsWith("Main")){
			OnlineManager.isMMOMode = false;
		}
	}
	
	/// <summary>
	/// Resets per-scene statics, then sets mission before anything else reads it, because tutorial
	/// detection, subtitles, purpose text, timer and condition all come from its story data.
	/// </summary>
	void Start ()
	{
		
		NotificationManager.Initialize();
		
		PlayerMarker.isLocked = false;
		
		Result.lastResult = new Result();
		manager = this;
		
		StreetManager.isStreetMode = false;
		
		isGameCleared = false;

		param = PlayerParameters.myParam();
		
		purpose = GameObject.Find ("purpose").GetComponent<UILabel>();
		indicator = GameObject.Find ("indicator").GetComponent<UILabel>();
		
		isGameStarted = false;
		isMasterGameOver = false;
		// With no selected mission the property access throws, and the catch loads
		// Debug_Mode_Mission_Id instead.
		try{
			
			mission = Mission.selectedData;
		
			Debug.Log("STORY IS "+mission.Id);
		}catch(System.NullReferenceException e){
			Debug.LogWarning("NO STORY DATA");
			
			mission = Mission.MissionData.getDataWithMissionCode(Debug_Mode_Mission_Id);
		}

		// Mission 0 that is not a quest is the tutorial, which posts a zeroed rank record on clear
		// and returns to Street rather than Ranking.
		isTutorial = mission.Id==0 && !mission.isQuest;
		
		if(isTutorial){
			Debug.Log("THIS IS TUTORIAL");
		}
		
		imobManager.setVisibleBannerAd(false);
		
		if(!isTutorial && !OnlineManager.isMMOMode && !Mission.isOnlineMode){
			imobManager.showIconAd();						
		}
		

		Debug.Log("MISSON :"+mission.Id);
		
		// Only a plain offline mission without an OutDoorManager instantiates the player at
		// pos_Chara.
		if(Mission.isOnlineMode == false && OutDoorManager.manager == null)
		{
			Transform cp = GameObject.Find ("pos_Chara").transform;
			
			GameObject player = (GameObject)Instantiate(Resources.Load(param.character.prehabName()),cp.position, cp.transform.rotation);
			player.transform.parent = cp.parent;

			player.name = "player";
		}
		
		SubtitleManager.subtitleLists = mission.storyData.gameSubtitles;
		
		purpose.text = mission.storyData.purpose;
		timeleft = mission.storyData.timeleft;
		conditionType = mission.storyData.conditionType;
		
		GameObject.Find("name").GetComponent<UILabel>().text = param.character.name + " lv."+param.character.level;
		
		if(!Mission.isOnlineMode){
			
			gameStart(false);
		
			//visible
			if(!isTutorial && !OnlineManager.isMMOMode){
				
				// Give-up asks for confirmation and then calls GameOver, so the usual fail result
				// and scene change follow.
				UIButton give_up = ((GameObject)Instantiate(giveupPrehab)).GetComponent<UIButton>();
				
				EventDelegate.Add(give_up.onClick,new EventDelegate.Callback(()=>{
					
					if(!isGameOvered){
						
						SimpleDialog.showDialog(QuestionPrehab, LanguageManager.getString(14),()=>{
							MessageManager.Add(" ",LanguageManager.getString(15),3f);
							GameOver();
							//スコア画面には行かず、すぐにランキングへ
						});
					}
				}));
			}
			
		}else{
	
			((CameraWork)Camera.main.GetComponent<CameraWork>()).enabled = false;
			// Time stays frozen until gameStart sets the scale back to 1.
			Time.timeScale = 0;
			SimpleTimer.setTimer(0.1f,delegate {
				MessageManager.Add (" ","["+LanguageManager.getString(16)+"]", 3.0f);
			});
			
			// Fallback when not every member shows up: after 30 seconds the master starts anyway
			// and hides the room.
			SimpleTimer.setTimer(30.0f,delegate {
				if(!isGameStarted){
					Debug.LogWarning("Time Outed.. game start");
					if(PhotonNetwork.isMasterClient){
						gameStart(true);
						PhotonNetwork.room.visible = false;
					}
				}
			});
			
			CheckPlayer();
			
		}
		
    }
	
	
		
	/// <summary>
	/// Polls every 0.1 seconds, rebuilding PlayerList each time, until its count equals
	/// OnlineManager.roomMemberNum; polling then stops on every client, but only the master calls
	/// gameStart. Returns at once once the game has started.
	/// </summary>
	public void CheckPlayer(){
		
		if(isGameStarted){
			return;
		}
		
		PlayerList = new List<Player>();
		
		//ここでプレイヤーのチェックをして、残りの隊員がいるかどうか
		foreach(GameObject g in ScreenUtil.FindRootObject()){
			
			foreach(GameObject o in ScreenUtil.getChildren(g,new ArrayList())){
				if(o.GetComponent<Player>() != null){
					PlayerList.Add(o.GetComponent<Player>());
				}
			}
		}
		
		if(PlayerList.Count == OnlineManager.roomMemberNum){
			
			print ("All members arrived..");
			
			if(PhotonNetwork.isMasterClient){
				print ("I am master - start game");
				GameManager.manager.gameStart(true);
			}
		}else{
			
			SimpleTimer.setTimer(0.1f,CheckPlayer);
			
		}
			
	}
	
	/// <summary>
	/// A second call, for example from both the arrival check and the 30-second timeout, returns at
	/// once. startedTime is stamped last and is the zero point of Update's countdown.
	/// </summary>
	public void gameStart(bool isOnline){
		
		if(isGameStarted){
			return;
		}
		
		Debug.Log("GameStart!");
		
		Time.timeScale = 1.0f;
		((CameraWork)Camera.main.GetComponent<CameraWork>()).enabled = true;
		
		isGameStarted = true;
		
		
		//オンラインモードの場合は、野外に出た時に・・・
		if(!OnlineManager.isMMOMode){
			SubtitleManager.playSubtitle("opening",2.0f,true);
			
			// After 0.1 seconds, every Player other than the local one that the radar does not yet
			// track is added in blue, then enemies are spawned.
			SimpleTimer.setTimer(0.1f,delegate {
				foreach(GameObject g in ScreenUtil.FindRootObject()){
					
					foreach(GameObject o in ScreenUtil.getChildren(g,new ArrayList())){
						if(o.GetComponent<Player>() != null && !RaderManager.manager.Contains(o) && o != Player.myPlayer.gameObject){
							

							RaderManager.manager.addTarget(o,Color.blue,30);
						}
					}
				}
				
				EnemyManager.manager.addEnemy(isDebugMode);
				
				
			});
			
		}
		
		if(isOnline){
			
			MessageManager.Add (" ","["+LanguageManager.getString(17)+"]", 1.5f);
			
			//マスターじゃなくてもいいけど・・・
			if(!OnlineManager.isMMOMode && PhotonNetwork.isMasterClient){
				PhotonNetwork.room.open = false;
				PhotonNetwork.room.visible = true;

				//他のプレーヤーに伝達する
				Player.myPlayer.photonView.RPC("initialize", PhotonTargets.Others, PlayerParameters.myParam().toString());
			}
		}
		
		startedTime = Time.time;
    }
	
	//クリアした時
	
	public void GameClear(){
		
		//既にゲームクリアしている場合は、何もしない。
		if(isGameCleared){
			return;
		}
		
		// Tutorial clears post a rank record with every score field zero before the usual clear
		// handling.
		if(isTutorial){
			Server.Player p = Server.Player.myPlayer();
			new Server.Request<string>().SendreqFullyAsync("addRank,id="+p.playerid+",playername="+p.name+",missionid="+0+",iscleared="+1+",score="+0+",cleartime="+0+",killnum="+0+",killsupportnum="+0+",continuetimes="+0+",teammates="+""+",isonline="+0,null);
		}
		
		mission.clear();
		
		Debug.Log ("[GameManager] clear!");
		
		Instantiate(completePrehab);
		
		//lock
		isGameCleared = true;
		
		// Measured from gameStart; starting at 12.0 and clearing at 132.5 records 120.5 seconds.
		Result.lastResult.rank.cleartime = Time.time - startedTime;
		Result.lastResult.rank.iscleared=true;
		
		// The 3-second backScene timer is set from the callback given to the ending subtitle.
		SubtitleManager.playSubtitle("ending",4f,true,delegate {
			
			//とりあえずタイムアウトを仕掛けておきます
			SimpleTimer.setTimer(3.0f,backScene);
			
		});
		
    }
	
	//ゲームが終わった時。
	
	public void GameOver(){
		
		if(isGameOvered){
			return;
		}
		
		Instantiate(failedPrehab);
		//lock
		isGameOvered = true;
		
		Result.lastResult.rank.cleartime = Time.time - startedTime;
		Result.lastResult.rank.iscleared = false;
		
		// In a room the player turns into a ghost after 7.5 seconds and stays in the match;
		// offline the scene is left after 6 seconds.
		if(PhotonNetwork.inRoom){
			SimpleTimer.setTimer(7.5f,turnToGhost);
		}else{
			SimpleTimer.setTimer(6.0f,backScene);
		}
		
	}
	
	
	/// <summary>
	/// Makes sure the local GameOver has run and leaves after 6 seconds. On the master outside MMO
	/// mode it forwards the same call to the other clients, who do not forward it again because
	/// they are not master.
	/// </summary>
	public void MasterGameOver(){
		if(isMasterGameOver){
			return;
		}
		
		if(!isGameOvered){
			GameOver();
		}
		
		isMasterGameOver = true;
		
		MessageManager.Add(" ",LanguageManager.getString(18),3.0f);
		
		SimpleTimer.setTimer(6.0f,backScene);
		
		if(PhotonNetwork.isMasterClient && !OnlineManager.isMMOMode){
			Player.myPlayer.photonView.RPC("MasterGameOver",PhotonTargets.Others);
		}
	}
	
	/// <summary>
	/// The ghost visual type is what Update's down count treats as out. In MMO mode a revive button
	/// is created, named so Revive can find and destroy it, with this object as its message target.
	/// </summary>
	void turnToGhost(){
		
		Player.myPlayer.state.playerVisualType = PlayerState.PLAYER_VISUAL_GHOST;

		CameraWork.isCameraBaked = false;
		CameraWork cameraWork = Camera.main.GetComponent<CameraWork>();
		if(cameraWork.curves != null){
			cameraWork.curves.enabled = false;
		}
		
		if(OnlineManager.isMMOMode){
			//復帰できるようにしよう
			GameObject retry_btn = (GameObject)Instantiate(reviveBtnPrehab);
			retry_btn.name = "revive_btn";
			retry_btn.GetComponent<UIButtonMessage>().target = manager.gameObject;
		}
		
	}
	
	/// <summary>
	/// With any gold the player confirms spending it and ReviveCheck runs; with none the dialog
	/// offers a purchase instead.
	/// </summary>
	public void ReviveBtn(){
		//ここで選ぶ

		if(Server.Player.myPlayer().json.gold != 0){
		
			SimpleDialog.showDialog(QuestionPrehab, LanguageManager.getString(19)+"\n("+LanguageManager.getString(20)+":"+Server.Player.myPlayer().json.gold+")",ReviveCheck);
		}else{

			SimpleDialog.showDialog(QuestionPrehab, LanguageManager.getString(21)+"\n("+LanguageManager.getString(22)+":1)",goldPurchase,null,LanguageManager.getString(8),LanguageManager.getString(9));
		}

	}

	public void goldPurchase(){

		PurchaseWindow.Show(purchasePrehab);
	}

	/// <summary>
	/// Asks the server to subtract one gold. On success the player revives; on failure an
	/// information dialog appears whose callback retries the same request.
	/// </summary>
	public void ReviveCheck(){

		new Server().sendQuary("goldIncr,id="+Server.Player.myPlayer().playerid+",amount=-1",(bool res)=>{

			if(res){

				Revive();
			}else{

				SimpleDialog.showDialog(informPrehab, LanguageManager.getString(23),ReviveCheck);
			}

		});

	}

	/// <summary>
	/// Clears the game-over lock and restores HP to full life and the normal visual type, so the
	/// master's down count stops counting this player.
	/// </summary>
	void Revive(){
		
		//自分の復活メソッドを呼ぶよ
		isGameOvered = false;
		
		HPManager.Set(1.0f);
		
		Player.myPlayer.param.hp = Player.myPlayer.param.life;
		Player.myPlayer.state.playerVisualType = PlayerState.PLAYER_VISUAL_NORMAL;
		
		// Character id 2 also has its skill value restored to 1.
		if(Player.myPlayer.param.character.id == 2){
			SkillManager.manager.value = 1.0f;
		}
		
		Destroy (GameObject.Find("revive_btn"));
	}
	
	
	/// <summary>
	/// Three exits: MMO aborts the outdoor mission. In a room the master destroys its own player
	/// and asks the others, through a vote, to run destroyMyPlayer, leaving when the vote result
	/// arrives. Offline the screen fades to black and backDone loads the next scene.
	/// </summary>
	public void backScene(){
		
		if(OnlineManager.isMMOMode){
			OutDoorManager.manager.AbortMission();
			
		}else if(PhotonNetwork.inRoom){
			
			if(PhotonNetwork.isMasterClient){
				
				PhotonNetwork.Destroy(Player.myPlayer.gameObject);
	
			
				OnlineVote.Send(this.gameObject,"destroyMyPlayer",string.Empty,delegate(Dictionary<string, string> result) {
					
					backDone();
				});
			}
			
			
			// Clients in a room fade without a callback; they leave through destroyMyPlayer or the
			// master's vote result instead.
			ScreenUtil.blackOut(blackPrehab,1.0f,0,null);
			
			
		}else{
			
			ScreenUtil.blackOut(blackPrehab,1.0f,0,backDone);
		}
		
	}
	
	/// <summary>
	/// Vote handler: args holds the action name and the OnlineVote, which is answered true after
	/// the local player is destroyed.
	/// </summary>
	void destroyMyPlayer(object[] args) {
		
		string action = (string)args[0];
		OnlineVote ov = (OnlineVote)args[1];
		
		PhotonNetwork.Destroy(Player.myPlayer.gameObject);
		
		ov.Return(null,"true");
		
		backDone();
	}
	
	
	void backDone(){
		
		EnemyManager.enemies = null;
		
		if(!isTutorial){
			Application.LoadLevel("Ranking");
		}else{
			Application.LoadLevel("Street");
		}
	}
	
	/// <summary>
	/// Skipped in MMO mode and before gameStart. Each frame it derives the whole seconds left,
	/// updates the indicator, fires time-based subtitles, checks clear and fail conditions, and on
	/// the online master counts downed players.
	/// </summary>
	void Update ()
	{
		
		if(OnlineManager.isMMOMode){
			return;
		}
		

		
		//ゲームが始まるまで、ゲームオーバー条件の検査をしない
		if(!isGameStarted){
			return;
		}
		
		//デバッグモードの場合は無敵
		if(isNoDamageMode){
			Player.myPlayer.isInNoDamageMode = true;	
		}
		
		int titanCount = 0;
		
		Debug_Online_PlayerNum = PlayerList.Count;
		
		if(EnemyManager.enemies != null){
			titanCount = EnemyManager.enemies.Count;
		}
		
		
		// Example: timeleft 300, started at 10, now 75.4, gives 300 - 65.4 = 234.6, truncated to
		// 234; from time 310 on it stays 0.
		int timeLeft = Mathf.Max(0,(int)(timeleft - (Time.time - startedTime)));
		
		// Only the exact values 5, 3, 1 and 2 get indicator text; any other combination leaves the
		// label unchanged.
		if(conditionType == (CONDITION_CLEAR_ALL_TITAN | CONDITION_GAMEOVER_TIME_UP) ||
			conditionType == (CONDITION_CLEAR_ALL_TITAN | CONDITION_CLEAR_TIME_UP)){
			
			indicator.text = LanguageManager.getString(24) +" "+titanCount+LanguageManager.getString(25)+"/"+timeLeft+LanguageManager.getString(26);
		}else if(conditionType == CONDITION_CLEAR_ALL_TITAN){
			indicator.text = LanguageManager.getString(24) +" "+titanCount+LanguageManager.getString(25);
			
	    }else if(conditionType == CONDITION_CLEAR_TIME_UP){
			indicator.text = LanguageManager.getString(24) +" "+timeLeft+LanguageManager.getString(26);
			
			
		}
		
		
		// Until EnemyManager has a list, only the indicator is updated and no condition is
		// checked.
		if(EnemyManager.enemies == null){
			return;
		}
		
		
		//残り時間による字幕とか
		foreach(int reminder in mission.storyData.EventTimes){
			
			if(timeLeft == reminder && !SubtitleManager.playingSubtitle.selectedSubTitles.label.StartsWith("timeleft="+reminder)){
				Debug.Log("LEFTTIME PLAY!");
				SubtitleManager.playSubtitle("timeleft="+reminder,0.0f,false);
			}
		}
		
		
		//残り時間によるゲームオーバー
		if(!isGameOvered && !isGameCleared){
			
			if(timeLeft <= 0){
				
				if((conditionType & CONDITION_GAMEOVER_TIME_UP) != 0){
					Debug.Log ("[GameManager:Failed] Time is up.");
					GameOver();
				}
				
				if((conditionType & CONDITION_CLEAR_TIME_UP) != 0){
					Debug.Log ("[GameManager:Clear] Time is up.");
					GameClear();
				}
				
			}
			
			// Clearing by kills needs the list to reach zero entries while the flag is set.
			if(EnemyManager.enemies.Count == 0 && ((conditionType & CONDITION_CLEAR_ALL_TITAN) != 0)){
				Debug.Log ("[GameManager:Clear] All enemies dead.");
				GameClear();
			}
		}
			
			// The master's own game-over doesn't end the match: it ends once every player is down.
			if(PhotonNetwork.isMasterClient && PhotonNetwork.inRoom){
				
				int downnum = 0;
				
				foreach(Player p in PlayerList){
					
					// A player whose state can't be read, for example a destroyed one, counts as
					// down.
					try{
						if(p.state.playerVisualType != PlayerState.PLAYER_VISUAL_NORMAL){
							downnum++;
						}
					}catch{
						Debug.LogWarning("[GameManager:DeathCount] state is invalid.");
						downnum++;
					}
				}
				
				Debug_Online_PlayerDeathNum = downnum;
				
				// The downnum != 0 check keeps an empty PlayerList from ending the match.
				if(downnum == PlayerList.Count && !isMasterGameOver && downnum != 0){
					Debug.Log ("[GameManager:Failed] All character is dead.");
					MasterGameOver();
				}
				
			}
		
	}
	
	/// <summary>
	/// Depth-first search from every root object; returns the first object whose PhotonView has the
	/// given viewID, or null if none does.
	/// </summary>
	public static GameObject FindFromPhotonViewID(int photonViewID){
		
		foreach(GameObject g in UnityEngine.Object.FindObjectsOfType(typeof(GameObject))){
			
			if(g.transform.parent == null){
				
				GameObject ret = FindFromPhotonViewID(g.transform,photonViewID);
				
				if(ret != null){
					return ret;
				}
				
			}
			
		}
		
		return null;
	}
	
	private static GameObject FindFromPhotonViewID(Transform t,int photonViewID){
		
		if(t.gameObject.GetComponent<PhotonView>() != null && t.gameObject.GetComponent<PhotonView>().viewID == photonViewID){
			return t.gameObject;
		}else{
			
			for(int i = 0; i < t.childCount;i++){
				GameObject ret = FindFromPhotonViewID(t.GetChild(i),photonViewID);
				
				if(ret != null){
					return ret;
				}
			}
			
			return null;
			
		}
		
		
	}
	
	
	/// <summary>
	/// Unity passes false when the app resumes, so the interstitial ad shows on return rather than
	/// on pause.
	/// </summary>
	public void OnApplicationPause(bool status){
		
		if(!status){
			Debug.LogWarning("Application paused show Interstitial Ad...");
			imobManager.showInterstitialAd();
		}
	}


	public int Debug_Online_PlayerNum;
	public int Debug_Online_PlayerDeathNum;
}
