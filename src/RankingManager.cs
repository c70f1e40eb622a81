/*
 * Drives the post-mission result scene. Start reads the last result and player data, and computes
 * experience, character experience, coins and a ranking score. It saves the player, then sends
 * addExp and addRank requests. Their callbacks build the result info and then fill the daily and
 * weekly ranking lists. Update waits for both the result animation and the player-data callback,
 * while onClickNext steps a mode counter through the screens. The start_d/start_w and
 * isRankingLoading_d/_w flag pairs carry the asynchronous replies back to the frame loop.
 */
using UnityEngine;
using System.Collections;
using static Server;
using System;

public class RankingManager : MonoBehaviour {

	public resultManager resultManager;
	public GameObject itemDialogPrehab;
	public GameObject notificationPrehab;
	public CharacterStateManager characterWindow;
	public GameObject paramsWindow;
	public GameObject nowLoading;
	public GameObject paper_playerRank;
	public GameObject NextScreenColider;

	private const bool exhibitDate = true;
	/// <summary>
	/// Length of the paper slide animations; isTransiting also uses it to ignore taps during a
	/// slide.
	/// </summary>
	private readonly float MOVE_INTERVAL = 0.9f;

	/// <summary>
	/// Values are consecutive because onClickNext moves forward with mode++, so their numeric order
	/// is the screen order.
	/// </summary>
	private readonly int SHOW_RESULT		= 0;
	private readonly int SHOW_RESULT_FIN	= 1;
	private readonly int SHOW_CHARACTER		= 2;
	private readonly int SHOW_PARAMS 		= 3;
	private readonly int SHOW_ITEM			= 4;
	private readonly int SHOW_RANKING 		= 5;
	private readonly int SHOW_OTHER 		= 6;

	/// <summary>
	/// Selects which scroll view addRankingElement and setMyRank use.
	/// </summary>
	private readonly int DAILY = 0;
	private readonly int WEEKLY = 1;

	private int mode;

	/// <summary>
	/// Time.time of the last accepted Next tap, compared against the current time in isTransiting.
	/// </summary>
	private float nextTappedTime;

	private ScrollViewManager scroll_weekly;
	private ScrollViewManager scroll_daily;

	//result data
	private GameObject itemWindow;

	private int myDailyRank;
	private int myWeeklyRank;

	/// <summary>
	/// Item list taken from the mission reward and kept for the item dialog at SHOW_ITEM.
	/// </summary>
	private int[]itemNums;

	private bool isLevelUp;
	private bool isCharaLevelUp;
	
	
	private Mission.MissionData data;
	private ResultInfo resultInfo;
	private int gotPoint;
	private bool isClear;
	private int rankingPoint;

	/// <summary>
	/// Player level, exp and next-level exp captured before the addExp request, so ResultInfo can
	/// show both before and after.
	/// </summary>
	private int prevRank;
	private int prevPoint;
	private int prevNext;
	private int tobatsuNum;
	private int tobatsuPoint;
	private int tobatsuHosaNum;
	private int tobatsuHosaPoint;

	// Use this for initialization
	void Start () {
		Server.Player player = Server.Player.myPlayer();
		Debug.Log("id : " + player.playerid + " name : " + player.name );
		myPlayerId = player.playerid;

		//mission data
		data = Mission.selectedData;
		// Reading Id throws when no mission was selected, and the catch falls back to mission code
		// 1 so the scene can still run.
		try{
			print("mission id " + this.data.Id); 
		}catch(Exception e){
			data = Mission.MissionData.getDataWithMissionCode(1);
			print("mission data not found (DEBUG)");
		}

		
		// Being inside a Photon room counts as online. This decides whether points are doubled,
		// which scene comes next, and the isonline value sent with every rank request.
		isOnline = PhotonNetwork.inRoom;

		mode = SHOW_RESULT;

		Server.Player.PlayerJSON json = Server.Player.myPlayer().json;

		//playerStatus

		isClear = Result.lastResult.rank.iscleared;
		prevRank = json.playerlevel;
		prevPoint = json.playerexp;
		prevNext = json.playerexpnext;
		
		//result data
		tobatsuNum =  Result.lastResult.rank.killnum;
		// Each kill earns the mission RewardExp and each support earns half. With 3 kills, 2
		// supports and RewardExp 10, that is 30 + 10 = 40, doubled to 80 offline.
		tobatsuPoint = Result.lastResult.rank.killnum *data.RewardExp ;
		
		tobatsuHosaNum = Result.lastResult.rank.killsupportnum;
		tobatsuHosaPoint  = Result.lastResult.rank.killsupportnum *data.RewardExp / 2;

		gotPoint =  tobatsuHosaPoint + tobatsuPoint;

		if(isOnline == false){
			gotPoint *= 2;
		}

		// The score is 6000 minus ten times the clear time (capped at 6000), plus 200 per kill and
		// 100 per support. Clear time 120 with 3 kills and 2 supports gives 6000 - 1200 + 600 +
		// 200 = 5600. Any clear time of 600 or more adds nothing for time.
		rankingPoint = - (int)Mathf.Min(6000,(float)( Result.lastResult.rank.cleartime*10)) + 6000 + Result.lastResult.rank.killnum*200 + Result.lastResult.rank.killsupportnum*100;
		
		
		// Level 0 is treated as 1, so the level-up check in recievePlayerData compares against at
		// least 1.
		if(prevRank == 0){
			prevRank = 1;
		}
		
		//add exp to player data
		int gettingExp = isClear?gotPoint:0;
		(new Request<Server.Player.PlayerJSON>()).SendreqAsync("addExp,id="+player.playerid+",exp=" + gettingExp, recievePlayerData);

		
		//add exp to character data
		int charaNum = CharacterParams.myChara().id;
		print (gotPoint + ":::::"+ player.levels[charaNum]  + "++++++++"  + player.exps[charaNum]);
		
		// Character exp is 100 per kill and 50 per support, divided by 8 with integer division in
		// both modes. For example, 3 kills and 2 supports give 400 / 8 = 50.
		int charaExp = Result.lastResult.rank.killnum*100 + Result.lastResult.rank.killsupportnum*50;

		if(isOnline == false){
			charaExp /= 8;
		}else{
			charaExp /= 8;
		}
		int charaFriendship = player.json.characters[charaNum]; 

		
		// set works out the new level and points from the gained exp. The window stays hidden
		// until the SHOW_CHARACTER step.
		characterWindow.set(charaExp,player.levels[charaNum],player.exps[charaNum],charaFriendship);
		characterWindow.Hide();

		//この値が正=レベルアップ
		if ((characterWindow.newLevel - player.levels[charaNum]) > 0) {
			isCharaLevelUp = true;
		}

		//only when clear you can have reward
		if(isClear == true && characterWindow.MaxFlag == false ){ // if player get to max level then status will not increase 
			// Only a clear below max level writes the new level and points back; saveAsMe further
			// down persists them.
			player.levels[charaNum] = characterWindow.newLevel;
			player.exps[charaNum] = characterWindow.newPoint;
		}
		
		//getting coin and items
		itemNums =  data.RewardItems.rewards.list;

		//result params window

		//計算式はresultManagerから引用している。　でも共通化は不可能そう
		int coin = data.RewardCoin;
		int bonbe =Result.lastResult.bombe;

		// setNumbers computes the coin total even though the window is then hidden. allCoins is
		// read right after, so this call has to come first.
		paramsWindow.GetComponent<OtherWindow>().setNumbers(coin,bonbe);
		paramsWindow.SetActive(false);

		int getCoins =paramsWindow.GetComponent<OtherWindow>().allCoins;
		if(isClear == true){		
			
			// Coins and reward items are granted only on a clear. The items are merged with the
			// player's list through the ItemList plus operator.
			GuildAccount.IncreaseCoins(getCoins,null);
			player.items= (new ItemParameter.ItemList(player.items) + data.RewardItems.rewards).list;
		}
		player.saveAsMe();
		
		
		//save data to ranking

		string reqFormat = "addRank"
			+ ",id=" + myPlayerId +",playername=" + json.name 
				+ ",missionid=" + this.data.Id +",iscleared=" + (isClear == true?1:0) 
					+ ",score=" + rankingPoint +",cleartime=" + Result.lastResult.rank.cleartime
						+ ",killnum=" + tobatsuNum + ",killsupportnum=" + tobatsuHosaNum 
						+ ",continuetimes=" + Result.lastResult.rank.continuetimes
						+ ",teammates=" + Result.lastResult.rank.teammates + ",isonline=" + (isOnline==true?1:0);
		// The addRank reply is the new ranking id, which recieveRankingId uses to request both
		// rankings.
		Debug.Log("[RankingManager :AddRank] " + reqFormat );
		(new Server.Request<string>()).SendreqFullyAsync(reqFormat, recieveRankingId);
		
		//show backbutton when you are not master.
		GameObject backButton = GameObject.Find("BACK");
		// Hidden for everyone first, then shown again only for online clients that are not the
		// master.
		backButton.SetActive(false);

		scroll_weekly = GameObject.Find("ranking_scroll_container").GetComponent<ScrollViewManager>();
		scroll_daily = GameObject.Find("ranking_scroll_container_daily").GetComponent<ScrollViewManager>();

		//initialize ranking cell
		scroll_daily.initAndClear();
		// Clears any cells already in the grids, so only rows added by the ranking callbacks
		// appear.
		scroll_weekly.initAndClear();

		if(isOnline == true && PhotonNetwork.isMasterClient ==false){
			backButton.SetActive(true);
		}

		GameObject.Find("BackGround_mask").GetComponent<UISprite>().alpha = 0;

		paper_playerRank.SetActive(false);

		imobManager.setVisibleBannerAd(false);
		imobManager.showBannerAd();

		// Schedules a timeout of 30, after which only the master client loads OnlineRoom; other
		// clients do nothing in the callback.
		if (isOnline == true) {
			SimpleTimer.setTimer( 30 , delegate{
				if(PhotonNetwork.isMasterClient){
					Debug.Log("TIMEOUT");
					imobManager.setVisibleBannerAd(false);
					Application.LoadLevel("OnlineRoom");
				}

			});
		}
	}
	
	/// <summary>
	/// Callback for addExp. On success it stores and saves the returned player JSON and builds the
	/// ResultInfo for the result animation. A null reply ends in an exception at result.playerid,
	/// and any exception marks the connection failed and hides the result UI. Either way it sets
	/// start_d and start_w so Update can continue.
	/// </summary>
	private void recievePlayerData(object o){
		try {
			Server.Player.PlayerJSON result = (Server.Player.PlayerJSON)o;
			if (o != null) {
				
				//save player data
				Server.Player player = Server.Player.myPlayer ();
				player.json = result;
				player.saveAsMe ();
			}
			Debug.Log ("JSON : " + result.playerid);
			
			// Level-up compares the returned level with prevRank, which Start floored at 1.
			isLevelUp = (result.playerlevel - prevRank)>0;
			//以下の引数はUIに対する挙動に使用される。
			resultInfo = new ResultInfo(isClear,prevRank,prevPoint,prevNext,result.playerlevel,result.playerexp,result.playerexpnext,tobatsuNum,tobatsuPoint,tobatsuHosaNum,tobatsuHosaPoint);
		}catch{
			isConnectionFailed = true;
			showFailNetwork();

			this.resultManager.setAllActive(false);
		}

		// Both flags are set together; Update treats them as one signal.
		start_d = true;
		start_w = true;
	}
	
	private bool start_w;
	private bool start_d;
	private bool isOnline;
	private string myRankingId;
	private string myPlayerId;
	
	/// <summary>
	/// Callback for addRank. A null reply shows the network failure notice and requests no
	/// rankings. Otherwise the reply becomes myRankingId, and the 7-day and 1-day rankings are
	/// requested for this mission and online mode.
	/// </summary>
	private void recieveRankingId(object ob){
		
		if (ob == null){ 
			Debug.LogError("[Ranking] The value returned is null");
			showFailNetwork();
			return;
		}
		string result = (string) ob;
		// Newlines are stripped so the id matches the trimmed row ids compared in setWeeklyRanking
		// and setDailyRanking.
		result = result.Replace ("\n", string.Empty);
		myRankingId = result;
		
		Debug.Log("My RankingId : " + result);
		//get ranking status
		(new Request<String>()).SendreqFullyAsync("getRank,missionid=" + data.Id + ",rankingid=" + result + ",days=7,isonline=" + (isOnline==true?1:0) , setWeeklyRanking);
		(new Request<String>()).SendreqFullyAsync("getRank,missionid=" + data.Id + ",rankingid=" + result + ",days=1,isonline=" + (isOnline==true?1:0) , setDailyRanking);
	}

	/// <summary>
	/// Coins charged per bonbe; OtherWindow multiplies the bonbe count by it.
	/// </summary>
	public static readonly int BONBE_COST = 100;
	
	// Update is called once per frame
	void Update () {
		// Once the result animation finishes, the mode advances without a tap and the player
		// level-up notice is shown.
		if(mode == SHOW_RESULT){
			if(resultManager.isFinished(Time.time)){
				mode = SHOW_RESULT_FIN;
				showUpStamina();
			}
		}

		//結果取得時に
		if(start_w && start_d){
			// Cleared at once, so the results are shown only on the first frame after
			// recievePlayerData ran.
			start_w = false;
			start_d = false;

			if(isConnectionFailed == false){
				paper_playerRank.SetActive(true);
				resultManager.showResult(resultInfo);
			}
		}

		// True on frames within the first 0.1 s of any whole second divisible by 15, so the ad
		// call can run on several frames in that window.
		if((int) Time.time %15 == 0 && Time.time - (int) Time.time <0.1f){
			imobManager.showInterstitialAd();
			print("showInterStitial");
		}

	}

	/// <summary>
	/// Callback for the 7-day ranking. A reply with no comma is ignored, leaving isRankingLoading_w
	/// false. Otherwise each row becomes a cell, and the row whose id matches myRankingId gives the
	/// player's position. If the player cleared but is not listed, getRankById asks for their own
	/// row, which setMyWeeklyRank appends.
	/// </summary>
	private void setWeeklyRanking (object o){
		string result = (string) o;
		if(result.Contains(",") == false){ return; }
		
		Ranking[] rankings = toRankingArray(result);
		int myRank = -1;
		int rank = 1;
		foreach(Ranking r in rankings){
			addRankingElement(WEEKLY,r.rank,r.playername,r.score,r.timestamp);
			// rank counts rows in reply order rather than using the rank column, because it must
			// match the cell index setMyRank reads.
			if(myRankingId!= null && myRankingId.Equals(r.rankingid.Replace("\n",string.Empty))){
				myRank = rank;
			}
			rank++;
		}
		
		//add my data to your cellData
		if( isClear == false ){ isRankingLoading_w = true; return; }
		
		// When the player is in the list, loading is done here; otherwise it stays pending until
		// setMyWeeklyRank runs.
		if(myRank > 0){
			myWeeklyRank = myRank;
			isRankingLoading_w = true;
		}else{
			(new Request<string>()).SendreqFullyAsync("getRankById,missionid=" + data.Id + ",rankingid=" + myRankingId + ",days=7,isonline=" + (isOnline==true?1:0) , setMyWeeklyRank);
		}
	}
	
	private void setMyWeeklyRank(object o){
		string result = (string) o;
		if(result.Contains(",") == false){ return; }
		
		Ranking ranking = toRanking(result);
		addRankingElement(WEEKLY,ranking.rank,ranking.playername,ranking.score,ranking.timestamp);
		// setMyRank subtracts 1 from this value to pick the cell it highlights.
		myWeeklyRank = 51;
		
		if(isClear == true ){ setMyRank(myWeeklyRank,WEEKLY); }
		isRankingLoading_w = true;
	}
	private bool isRankingLoading_d;
	private bool isRankingLoading_w;
	
	/// <summary>
	/// Same flow as setWeeklyRanking for the 1-day list, feeding the daily scroll view and
	/// isRankingLoading_d.
	/// </summary>
	private void setDailyRanking (object o){
		string result = (string) o;
		if(result.Contains(",") == false){ return; }
		
		Ranking[] rankings = toRankingArray(result);
		int myRank = -1;
		int rank = 1;
		foreach(Ranking r in rankings){
			addRankingElement(DAILY,r.rank,r.playername,r.score,r.timestamp);
			if(myRankingId != null){
				if(myRankingId.Equals(r.rankingid.Replace("\n",string.Empty))){
					myRank = rank;
				}
			}
			rank++;
		}
		
		//add my data to your cellData
		if( isClear == false ){ isRankingLoading_d = true; return; }
		
		if(myRank > 0){
			myDailyRank = myRank;
			isRankingLoading_d = true;
		}else{
			(new Request<string>()).SendreqFullyAsync("getRankById,missionid=" + data.Id + ",rankingid=" + myRankingId + ",days=1,isonline=" + (isOnline==true?1:0) , setMyDailyRank);
		}
	}
	
	/// <summary>
	/// Appends the player's own daily row and marks daily loading done; a reply without a comma
	/// leaves loading pending.
	/// </summary>
	private void setMyDailyRank(object o){
		string result = (string) o;
		//if it is invalid data then return
		if(result.Contains(",") == false){ return; }
		
		Ranking ranking = toRanking(result);
		addRankingElement(DAILY,ranking.rank,ranking.playername,ranking.score,ranking.timestamp);
		myDailyRank = 51;
		
		if(isClear == true ){ setMyRank(myDailyRank, DAILY); }
		isRankingLoading_d = true;
		
	}
	
	
	/// <summary>
	/// Parses one comma-separated row into a Ranking by position: rank, ranking id, player id,
	/// name, mission id, cleared flag, timestamp, score, clear time, kills, supports, continues and
	/// teammates. Empty or comma-free input throws. A row with fewer than 13 fields, or a
	/// non-numeric number field, also throws from indexing or Parse.
	/// </summary>
	private Ranking toRanking (string s){
		
		if (s.Equals (string.Empty)) {
			throw new Exception("1234");
		}
		
		if(s.Contains(",") == false){
			//データの通信に失敗したとみなし
			throw new Exception("1234");
		}
		
		string [] input = s.Split(",".ToCharArray ());
		Ranking result = new Ranking();
		
		result.rank 		= int.Parse (input[0]);
		result.rankingid 	= input[1];
		result.playerid 	= input[2];
		result.playername 	= input[3];
		result.missionid 	= input[4];
		// Only the text 1 counts as cleared.
		result.iscleared 	= input[5].Equals("1");
		result.timestamp 	= input[6];
		result.score 		= int.Parse (input[7]);
		result.cleartime 	= double.Parse (input[8]);
		result.killnum 		= int.Parse (input[9]);
		result.killsupportnum = int.Parse(input[10]);
		result.continuetimes = int.Parse(input[11]);
		result.teammates 	= input[12];
		
		return result;
		
	}
	
	/// <summary>
	/// Turns &lt;BR&gt; markers into newlines, splits on line breaks and parses each line until the
	/// first empty one. Any failure is rethrown as a plain Exception.
	/// </summary>
	private Ranking[] toRankingArray (String s){
		try{
			String[] result = s.Replace("<BR>","\n").Split(new char[]{'\r','\n'});
			System.Collections.ArrayList list = new System.Collections.ArrayList ();
			foreach(String str in result){
				if(str.Equals(string.Empty)){ break; }
				list.Add (toRanking(str));
			}
			return (Ranking[])list.ToArray(typeof(Ranking)) ;
		}catch{
			throw new Exception("1234");
		}
	}
	
	//add rank.
	private void setMyRank (int rank,int mode){
		// Highlights the player's row in red. With more than 4 cells it first scrolls so the row
		// is away from the ends. For example, with 10 cells, rank 9 or 10 scrolls to cell 7, and
		// rank 1 or 2 scrolls to cell 2.
		ScrollViewManager scroll = scroll_daily;
		
		if (mode == WEEKLY) {
			scroll = scroll_weekly;
		}
		
		int rank_ = rank - 1;
		if (scroll.getCellTotalNumber () > 4) {
			if (scroll.getCellTotalNumber () - 1 == rank_) {
				scroll.scrollToCell (rank_-2);
			} else if (scroll.getCellTotalNumber () - 2 == rank_) {
				scroll.scrollToCell (rank_-1);
			} else if (rank_ == 0) {
				scroll.scrollToCell (2);
			} else if (rank_ == 1) {
				scroll.scrollToCell (2);
			} else {
				scroll.scrollToCell (rank_);
			}
		}
		// rank is 1-based. A position outside the cell list throws here, which the SHOW_RANKING
		// step in onClickNext catches.
		scroll.getCellObject (rank_).transform.FindChild("cell_rank").GetComponent<UILabel>().color = Color.red;
		scroll.getCellObject (rank_).transform.FindChild("cell_user").GetComponent<UILabel>().color = Color.red;
		scroll.getCellObject (rank_).transform.FindChild("cell_score").GetComponent<UILabel>().color = Color.red;
	}

	/// <summary>
	/// Adds one row to the chosen list and fills its rank, user, score and date labels; any other
	/// list value adds nothing.
	/// </summary>
	private void addRankingElement(int whickRanking,int rank,string name, int score,string timestamp){

		GameObject cell = null;

		if(whickRanking==DAILY){
			cell = scroll_daily.generateNewCell();
		}
		
		if(whickRanking==WEEKLY){
			cell = scroll_weekly.generateNewCell();
		}
		
		if(cell == null){ return; }

		cell.transform.FindChild("cell_rank").GetComponent<UILabel>().text = "" + rank;
		cell.transform.FindChild("cell_user").GetComponent<UILabel>().text = name;
		cell.transform.FindChild("cell_score").GetComponent<UILabel>().text = "" + score;
		cell.transform.FindChild("cell_date").GetComponent<UILabel>().text = timestamp;
		
	}
	
	/// <summary>
	/// Disconnecting leads to OnDisconnectedFromPhoton, which returns to Street.
	/// </summary>
	void OnClickBack(){
		PhotonNetwork.Disconnect ();
	}
	
	public void OnDisconnectedFromPhoton () {
		Application.LoadLevel ("Street");
	}
	
	
	/// <summary>
	/// Online, only the master leaves for OnlineRoom and other clients get a notice. Offline, it
	/// goes to Street.
	/// </summary>
	private void onFinalNextClicked(){
		Debug.Log ("Next");
		imobManager.setVisibleBannerAd(false);
		if (isOnline == true) {
			if(PhotonNetwork.isMasterClient == false){
				NotificationDialog.show(notificationPrehab, LanguageManager.getString(153), 3, 0);
			}else{
				Application.LoadLevel("OnlineRoom");
			}
		} else {
			Application.LoadLevel ("Street");
		}		
	}

	/// <summary>
	/// Advances one screen per accepted tap. A failed mission jumps from SHOW_RESULT_FIN straight
	/// to SHOW_RANKING, skipping the character, params and item screens. The item dialog gets
	/// onClickNext as its callback, so closing it moves on to the ranking.
	/// </summary>
	void onClickNext(){

		// Taps during a slide are dropped before nextTappedTime or mode change.
		if(isTransiting(Time.time,nextTappedTime)){
			return;
		}

		nextTappedTime = Time.time;

		if(mode == SHOW_RESULT_FIN && isClear == false){
			mode = SHOW_RANKING;
		}else{
			mode ++;
		}


		// Reached by a tap during the result animation, which shows the result at once instead of
		// waiting.
		if(mode == SHOW_RESULT_FIN){
			showUpStamina();
			
			if(isConnectionFailed == false){
				resultManager.showImmediate();
			}
		//<SHOW_RESULT_FIN 関連
		}else if(mode == SHOW_CHARACTER){
			ScreenUtil.fadeUI(GameObject.Find("BackGround_mask"),0.5f,0,0,0.75f);
			characterWindow.Show();
		//>SHOW_CHARACTER 関連
			showUpCharaLevel();
			
			if(characterWindow.MaxFlag){
				NotificationDialog.show(notificationPrehab, LanguageManager.getString(154), 3, 0);
			}
			
			if(characterWindow.SkillFrag){
				NotificationDialog.show(notificationPrehab, LanguageManager.getString(155), 3, 2);
			}

			
		}else if(mode == SHOW_PARAMS){
			paramsWindow.SetActive(true);
			characterWindow.Hide();
			paramsWindow.GetComponent<OtherWindow>().startAnimation();
		}else if(mode == SHOW_ITEM){
			itemWindow = itemDialog.show(itemDialogPrehab,itemNums,itemDialog.ITEM_TYPE_SHOW_ITEM,null,this.onClickNext);			
			characterWindow.Hide();
			// The tap collider is turned off so the next step comes only from the dialog callback.
			NextScreenColider.SetActive(false);

		}else if(mode == SHOW_RANKING){
			paramsWindow.SetActive(false);
			ScreenUtil.fadeUI(GameObject.Find("BackGround_mask"),0.5f,0,0.75f,0);

			// Highlighting is skipped quietly when the player's cell is not there yet.
			try{
				if(isClear == true){
					setMyRank(myDailyRank,DAILY);
					setMyRank(myWeeklyRank,WEEKLY);
				}
			}catch{}

			//左へ
			ScreenUtil.moveUI(GameObject.Find("paper_bg"),new Vector2(-1,0),MOVE_INTERVAL,ScreenUtil.CURVEMODE_EASEIN,false,0f,false,true);

			//右から
			ScreenUtil.moveUI(GameObject.Find("paper_ranking"),new Vector2(0,-1),MOVE_INTERVAL,ScreenUtil.CURVEMODE_EASEOUT,false,0.2f,false,true);
			
			//ランキング情報の読み込みが間に合っていない場合、警告を出す。
			if (isRankingLoading_d && isRankingLoading_w) {
				
			} else {
				NotificationDialog.show(notificationPrehab, LanguageManager.getString(197), 3, 0f);
			}
		}
		
		
	}
	
	/// <summary>
	/// Returns true within 0.6 s (MOVE_INTERVAL minus 0.3) of the last accepted tap, except on the
	/// character, params and item screens, where taps always pass. After a tap at 0.5 s, a tap at
	/// 1.0 s is dropped and one at 1.2 s passes.
	/// </summary>
	bool isTransiting(float currentTime,float startTime){
		if (mode == SHOW_CHARACTER || mode == SHOW_ITEM || mode == SHOW_PARAMS) {
			return false;
		}
		return currentTime - startTime < MOVE_INTERVAL - 0.3f && currentTime - startTime >= 0;
	}
	
	public void showUpStamina(){
		if(isLevelUp){
			NotificationDialog.show(notificationPrehab, LanguageManager.getString(156), 3, 0);
		}
	}
	public void showUpCharaLevel(){
		if(isCharaLevelUp){
			NotificationDialog.show(notificationPrehab, LanguageManager.getString(157), 3, 0);
		}				
	}
	
	/// <summary>
	/// Set by recievePlayerData; while true, the result panel and the player rank paper are not
	/// shown.
	/// </summary>
	private bool isConnectionFailed = false;
	public void showFailNetwork(){
		NotificationDialog.show(notificationPrehab, LanguageManager.getString(158), 3, 0);
	}
}
