/*
 * Client side of the game server API. Request<T> sends a command string on a background thread
 * through APIConnecter and turns the reply into T or a marker string. It delivers the result
 * through a NowLoading or Loading overlay, so the callback runs on the main thread. A timeout
 * timer races the reply, and claimEnd lets only the first of the two end the request. Player is
 * the locally saved profile: myPlayer reads it back, saveAsMe writes it through SecurePrefs, and
 * its methods derive stamina from server fields.
 */
using System;
using System.Threading;
using UnityEngine;
using LitJson;

public class Server
{

	public delegate void OnGetInfo (System.Object o);
	public delegate void OnReceivedQueryResult (bool b);

	private static GameObject NowLoadingPrehab;
	private static GameObject ORNowLoadingPrehab;

	public static float CONSTANT_TIME_OUT = 10f;
	public static int STAMINA_MAX_DEFAULT = 20;
	public static int STAMINA_RESTORE_UNIT = 10;

	/// <summary>
	/// -1 means not loaded yet; getNowTime fills it from the saved "time_offset" on first use.
	/// </summary>
	public static int offset_time = -1;

	public OnReceivedQueryResult queryDelegate;

	/// <summary>
	/// Sends the query under a NowLoading overlay. A PlayerJSON reply is stored in the saved player
	/// before reporting true.
	/// </summary>
	public void sendQuary(string quary, OnReceivedQueryResult info){

		queryDelegate = info;

		new Server.Request<Server.Player.PlayerJSON>().SendreqAsync (quary, new OnGetInfo (infoprev));

	}

	void infoprev(System.Object obj){

		Server.Player nowPlayer = Server.Player.myPlayer ();

		Server.Player.PlayerJSON json = obj as Server.Player.PlayerJSON;

		// Any reply that is not a PlayerJSON fails the cast and reports false, including null, a
		// timeout and the "Banned" marker string.
		if (json == null) {

			queryDelegate(false);

		} else {

			nowPlayer.json = json;
			nowPlayer.saveAsMe ();

			queryDelegate (true);

		}

	}

	[Serializable]
	public class Player
	{
		
		public PlayerJSON json;
		
		public string playerid;
		public string name;
		public int [] blades;
		public int [] items;
		public int coin;
		public int [] exps;
		public int [] levels;
		public string invited_by;
		
		public Player (){}

		/// <summary>
		/// A new profile starts every level at 1 and every count at 0, except 20 in the first
		/// blades slot.
		/// </summary>
		public Player (string id, string name)
		{

			playerid = id;
			this.name = name;
				
			json = new PlayerJSON ();
			json.name = name;

			blades = new int [BasicParameter.ITEM_NUM_MAX];
			items = new int [BasicParameter.ITEM_NUM_MAX];
			coin = 0;
			exps = new int [BasicParameter.ITEM_NUM_MAX];
			levels = new int [BasicParameter.ITEM_NUM_MAX]; 

			invited_by = null;

			for (int i = 0; i < BasicParameter.ITEM_NUM_MAX; i++) {

				items[i] = 0;
				blades[i] = 0;

				exps[i] = 0;
				levels[i] = 1;

			}

			blades[0] = 20;

		}
		
		public void Register (OnGetInfo info){

			// invited_by is appended only when non-empty. Example: id "a", name "b", inviter "c"
			// sends "addPlayer,id=a,name=b,invited_by=c".
			string invStr = string.Empty;

			if (invited_by != null && !invited_by.Equals (string.Empty)) {
				invStr = ",invited_by=" + invited_by;
			}

			new Server.Request<PlayerJSON> ().SendreqAsync ("addPlayer,id=" + playerid + ",name=" + name + invStr, info);

		}

		public void reflesh(Action callback = null)
		{
			// Uses the Loading overlay. The callback runs whether or not data came back, including
			// after a timeout, which delivers null.
			new Server.Request<PlayerJSON> ().SendreqFullyAsync ("getData,id=" + playerid, (t) => {
				if(t != null){
					json = (PlayerJSON)t;
					Player me = myPlayer ();
					me.json = json;
					me.saveAsMe ();
				}else{
					Debug.Log("Server.reflesh() : return is null");
				}
				if(callback != null){
					callback();
				}
			});
		}
		
		//	保存されたPlayerを読み込む
		public static Player myPlayer ()
		{
			// Each call parses a fresh copy from storage, so edits to the returned object persist
			// only after saveAsMe.
			return new Server.Request<Server.Player>().Parse(SecurePrefs.GetString (FlagManager.OBJECT_SERVER_PLAYER, string.Empty));
		}

		public void saveAsMe (){

			// Copies the server name over the local one, then serialises the whole object, json
			// included.
			name = json.name;
			SecurePrefs.SetString (FlagManager.OBJECT_SERVER_PLAYER, Server.toJson(this));
			GuildAccount.SendBackup();

		}

		public int getNowStamina(){

			// Example: 35 minutes since stamina_prev_time with a restore unit of 10 gives 3
			// points, capped at stamina_max.
			int betweenSec = (int)(getNowTime() - ScreenUtil.dateConvert(json.stamina_prev_time)).TotalMinutes;
			int addS = betweenSec / Server.STAMINA_RESTORE_UNIT;

			return Mathf.Min (json.stamina_prev_num + addS,json.stamina_max);

		}

		DateTime getNowTime(){

			if (Server.offset_time == -1) {
				Server.offset_time = SecurePrefs.GetInt("time_offset", 0);
			}

			// Shifts the device clock back by the stored offset, in seconds.
			return DateTime.Now.AddSeconds (-Server.offset_time);

		}

		public TimeSpan getIntervalTillAllRestoreStamina(){

			int num = json.stamina_max - json.stamina_prev_num;
			// Example: max 20 and last count 14 give 6 units × 10, so full stamina comes 60
			// minutes after stamina_prev_time. The result turns negative once that time has
			// passed.
			DateTime time = ScreenUtil.dateConvert (json.stamina_prev_time).Add (new TimeSpan (0, num * Server.STAMINA_RESTORE_UNIT, 0));

			return time - getNowTime();

		}

		[Serializable]
		public class PlayerJSON
		{
			
			public string playerid;
			public string name;
			public int playerlevel;
			public int playerexp;
			public int playerexpnext;
			public int gold;
			public int counter;

			public int stamina_max;
			public int stamina_prev_num;
			public string stamina_prev_time;
			
			public int[] characters;
			public int[] vmgs;

			public string invite_code;
			public string invited_by;
			
			public PlayerJSON ()
			{

				playerid = string.Empty;
				name = string.Empty;
				playerexp = 0;
				playerlevel = 0;
				gold = 0;

				stamina_max = Server.STAMINA_MAX_DEFAULT;
				stamina_prev_num = Server.STAMINA_MAX_DEFAULT;
				stamina_prev_time = "2014-01-01 00:00:00";
				
				characters = new int[BasicParameter.ITEM_NUM_MAX];
				vmgs = new int[BasicParameter.ITEM_NUM_MAX];
				characters [0] = 1;
				vmgs [0] = 1;

				invite_code = string.Empty;
				invited_by = string.Empty;
				
			}
				
		}
		
	}
	
	[Serializable]
	public class Ranking
	{
		
		public int rank;
		public string rankingid;
		public string playerid;
		public string playername;
		public string missionid;
		public bool iscleared;
		public string timestamp;
		public int score;
		public double cleartime;
		public int killnum;
		public int killsupportnum;
		public int continuetimes;
		public string teammates;
		
		public Ranking ()
		{
			
		}
		
	}

	[Serializable]
	public class Mail
	{
		public int id;
		public string mail_to;
		public string timestamp;
		public string mail_from;
		public string mail_subject;
		public string mail_body;

		public Mail(){}

		public bool isAlreadyRead(){

			// 100 marks a mail as read; any other value, including the default 0, means unread.
			return SecurePrefs.GetInt ("MAIL_READ_" + id, 0) == 100;

		}

		public void read(){
		
			SecurePrefs.SetInt ("MAIL_READ_" + id, 100);

		}

	}
	
	//	GETリクエスト送信用クラス
	public class Request<T>
	{
		
		Thread RequestThread;
		System.Object returnObject;
		OnGetInfo onGetInfo;
		string request;
		
		NowLoading n;
		Loading l;
		
		/// <summary>
		/// Set only by SendreqFullyAsync. It selects the Loading overlay and skips loading the
		/// NowLoading prefabs.
		/// </summary>
		bool isFullyAsync = false;

		/// <summary>
		/// Shared by the request thread and the timeout callback; claimEnd changes it under
		/// endLock.
		/// </summary>
		bool querySucceed = false;
		readonly object endLock = new object ();
		
		public void SendreqFullyAsync(string request, OnGetInfo arg){
			
			isFullyAsync = true;
			SendreqAsync (request, arg);
			
		}
		
		public void SendreqAsync (string request, OnGetInfo arg)
		{

			//create
			if (!isFullyAsync && Server.NowLoadingPrehab == null) {

				// Loaded once and cached in static fields for all later requests.
				Server.NowLoadingPrehab = (GameObject)Resources.Load ("NowLoading");
				Server.ORNowLoadingPrehab = (GameObject)Resources.Load ("ORNowLoading");

			}

			//Playerが作られていない場合を想定（エラーダイアログ画面では対象外）
			try{

				// No saved player may exist yet; in that case only a warning is logged.
				APIConnecter.playerid = Server.Player.myPlayer ().playerid;
				APIConnecter.playername = Server.Player.myPlayer ().json.name;

			}catch{
				Debug.LogWarning("Server.Player.myPlayer () not found");
			}
			
			if (isFullyAsync) {
				
				l = Loading.show ();
				
			} else {
				
				// The OnlineRoom scene gets its own overlay prefab.
				if(Application.loadedLevelName.Equals("OnlineRoom")){
					n = NowLoading.show (ORNowLoadingPrehab);
				}else{
					n = NowLoading.show (NowLoadingPrehab);
				}
				
			}

			// Reset before the timer and thread start, so both are free to claim the end.
			querySucceed = false;

			//タイムアウト判定
			SimpleTimer.setTimer (Server.CONSTANT_TIME_OUT,
			                      () => {
				// Only when a callback was given, a timeout ends the request with null content. If
				// the reply claimed first, nothing happens, and a late reply is dropped by the
				// same check.
				if(onGetInfo != null && claimEnd (endLock, ref querySucceed)){

					if (onGetInfo != null) {

						Debug.LogWarning ("TIME OUT");
						
						if (isFullyAsync) {
							l.end (onGetInfo, null);
						} else {
							n.end (onGetInfo, null);
						}

					}

				}
			});

			this.request = request;
			onGetInfo = arg;
			// Network I/O runs on this thread. The overlay's Update later delivers the result on
			// the main thread.
			RequestThread = new Thread (Sendreq);
			RequestThread.Start ();

			try {
				// Records the current player id; failures are ignored.
				SecurePrefs.SetString ("MyPlayerId", Server.Player.myPlayer ().playerid);
			}catch{}

		}
		
		void Sendreq ()
		{

			string Returned;
			
			//	GetならばgetInfoに送信
			//	新規登録、各種ポストならばpostInfoに送信
			if (request.StartsWith ("get")) {
				
				// Commands beginning with "get" use Request; every other command uses
				// RequestInSecure.
				Returned = APIConnecter.Request (request);
				
			} else {
				
				Returned = APIConnecter.RequestInSecure (request);
				
			}
			
			//	受信文字列が0ならばnull
			if (Returned == null) {
				returnObject = null;
			}else if(Returned.StartsWith ("Banned")){
				returnObject = "Banned";
			}else if(Returned.StartsWith ("VersionExpired")){
				returnObject = "VersionExpired";
			}else if (typeof(T).Name.Equals("Boolean")) {

				Debug.Log("bool value");
				// For bool, any reply containing "true" counts as true.
				returnObject = Returned.Contains("true");
				
			}else if(typeof(T).Name.Equals("String")){

				Debug.Log("string value");
				returnObject = Returned;

			}else if(Returned.StartsWith ("null")) {
				
				returnObject = null;
				
			} else {
				
				//そうでなければJSONをパースしたものを返す
				returnObject = Parse (Returned);


			}
			
			
			Debug.Log ("request Done :" + request);

			// The flag is claimed before the result is delivered; if the timer claimed it first,
			// end is not called again.
			if (!claimEnd (endLock, ref querySucceed)) {
				return;
			}

			if (isFullyAsync) {
				
				l.end (onGetInfo, returnObject);
				
			} else {
				
				n.end (onGetInfo, returnObject);
				
			}
			
		}
		
		//	受け取ったJSONをパース
		public T Parse (string str)
		{
			
			// LitJson maps JSON fields onto T's fields by name.
			return JsonMapper.ToObject<T>(str);
			
		}
		
	}

	// A request's result and its timeout race to end it; the first to claim the flag ends it, and the other does not.
	public static bool claimEnd (object endLock, ref bool querySucceed)
	{
		// The lock makes the test and set one step, so the reply and the timeout can never both
		// see false.
		lock (endLock) {
			if (querySucceed) {
				return false;
			}
			querySucceed = true;
			return true;
		}
	}

	public static string toJson(System.Object obj) {

		return JsonMapper.ToJson (obj);

	}
	
}
