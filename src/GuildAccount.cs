/*
 * Keeps the player's identity and cached account and guild JSON in SecurePrefs, and talks to the
 * guild server through GuildConnecter.client. PlayerId is fixed on first read and persisted. Get
 * fetches a user and then, if the user has one, their guild, caching both JSON strings only when
 * the user is the local player. Me rebuilds an Account from those cached strings without any
 * network call, so it reflects the last successful Get or RefleshMe. The coin methods post to coin
 * endpoints and then call RefleshMe so that the cache picks up the new balance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using HTTPError = GAuth.Client.HTTPError;

public class GuildAccount : MonoBehaviour
{
	public const string KEY_ID = "GUILD_ID";
	public const string KEY_PASSWORD = "GUILD_PASSWORD";
	public const string KEY_TOKEN = "GUILD_TOKEN";
	public const string KEY_ACCOUNT_OBJ = "ACCOUNT_OBJ";
	public const string KEY_GUILD_OBJ = "GUILD_OBJ";

	// -- prop --------------------------
	public static string PlayerId
	{
		get{ 
			// An empty stored value means no id has been saved yet; any non-empty value is
			// returned as is.
			string id = SecurePrefs.GetString (KEY_ID, string.Empty);
			if (id != string.Empty)
				return id;
			
			// After the first launch the id is taken from Server.Player.myPlayer(), so an existing
			// player keeps the same id. Otherwise a new id is generated with
			// ScreenUtil.generateUniqueId(60).
			if (FlagManager.getFlag (FlagManager.FLAG_DONE_FIRST_LAUNCH)) {
				Debug.LogWarning ("[GuildAccount] playerId is loaded from [Server.Player]");
				id = Server.Player.myPlayer ().playerid;
			} else {
				Debug.LogWarning ("[GuildAccount] playerId is new created.");
				id = ScreenUtil.generateUniqueId (60);
			}
			// Persisting the id here makes every later read take the early return above, so the
			// generated id stays stable.
			SecurePrefs.SetString (KEY_ID, id);
			return id; 
		}
		set
		{ SecurePrefs.SetString(KEY_ID, value);}
	}

	public static string Password
	{
		get{ return SecurePrefs.GetString (KEY_PASSWORD, string.Empty);}
		set{ SecurePrefs.SetString(KEY_PASSWORD, value);}
	}

	public static string Token
	{
		get{ return SecurePrefs.GetString (KEY_TOKEN, string.Empty); }
		set{ SecurePrefs.SetString(KEY_TOKEN, value); }
	}

	// -- me -------------------------------------

	public class Account
	{
		// general data
		public string registeredDate{ get; set; }

		public string email{ get; set; }

		public string guild { get; set; }

		public string token{ get; set; }

		public string name{ get; set; }

		public string backup{ get; set; }

		public string profilePic{ get; set; }

		public string id{ get; set; }

		public string summery{ get; set; }

		public int coins{ get; set; }

		public int gatyaTicket{ get; set; }

		public int rating{ get; set; }

		public bool isHidingAds{ get; set; }

		/// <summary>
		/// Filled in by Account.Get rather than by the parser: it holds the parsed guild JSON, or a
		/// default Guild ("noguild") when the account's guild field is null.
		/// </summary>
		public Guild	guildObj;

		public ListX<string> itemAll{ get; set; }
		public ListX<string> itemEquipped{ get; set; }


		public Sync sync{ get; set; }
		public class Sync
		{
			public int level{ get; set; }
			public ListX<int> vmgs{ get; set; }
			public ListX<int> characters{ get; set; }
		}

		public ListX<HorseDataModel> horses{ get; set; }
		public class HorseDataModel
		{
			public int type{ get; set; }
			public bool isSelected{ get; set; }
			public string reviveTime{ get; set; }

			/// <summary>
			/// Recomputed on every access from type through HorseData.GetParamFromType.
			/// </summary>
			public HorseData param{
				get{ return HorseData.GetParamFromType (type); }
			}
		}

		public HorseData myHorse
		{
			get{ 
				// Picks the first horse that is selected and whose reviveTime is null; if no horse
				// matches, myHorse returns null.
				HorseDataModel target = this.horses.Find ((HorseDataModel h) => {
					return h.isSelected && (h.reviveTime == null);
				});
				Debug.Log ("isSelected :" + (target != null).ToString ());
				if (target != null)
					return target.param;
				return null;
			}
		}

		// --- get ----

		/// <summary>
		/// Builds an account from its JSON and the JSON of its guild.
		/// </summary>
		/// <returns>The account.</returns>
		/// <param name="account_str">Account string.</param>
		/// <param name="guild_str">Guild string.</param>
		public static Account Get(string account_str, string guild_str)
		{
			Account instance = KSParser.Parse (account_str).ToObject<Account> ();
			// guild_str is parsed only when the account names a guild, so callers pass null for
			// guildless accounts. For example, Get in the outer class does this through
			// Account.Get(str, null).
			if (instance.guild == null) {
				instance.guildObj = new Guild ();
			} else {
				instance.guildObj = KSParser.Parse (guild_str).ToObject<Guild> ();
			}

			return instance;
		}

		public Server.Player BackupedPlayerData
		{
			get{ 
				// With no backup, a fresh Server.Player is built from the local PlayerId and this
				// account's name. Otherwise the backup string is parsed as a Server.Player.
				if (this.backup == null) {
					Debug.LogWarning ("[BackupedPlayerData] backup data is null.");
					return new Server.Player (GuildAccount.PlayerId, this.name);
				}
				return new Server.Request<Server.Player> ().Parse (this.backup);
			}
		}
	}

	public class Guild
	{
		public Guild()
		{
			// This default id and localized name act as the placeholder guild for accounts whose
			// guild field is null.
			id = "noguild";
			name = LanguageManager.getString (296);
		}

		public string id{ get; set; }
		public string name{ get; set; }

		public int rankPoints{ get; set; }
		public int points{ get; set; }
		public int usersNum{ get; set; }
		public int rating{ get; set; }

		public string profilePic{ get; set; }

		public ListX<string> users{ get; set; }

		public static void Get(string guildId, Action<Guild> callback)
		{
			string ep = "/guilds/" + guildId;
			Action<string> success = (string g_str) => {
				callback(KSParser.Parse(g_str).ToObject<Guild>());
			};
			// callback runs only on success, because the failure handler passed here is null.
			GuildConnecter.client.Get(ep, GuildConnecter.AppendToken(null), success, null);
		}
	}

	public static Account Me
	{
		// Reads only the JSON cached by Get for the local player; both strings default to empty if
		// nothing has been cached yet.
		get{ return Account.Get (SecurePrefs.GetString (KEY_ACCOUNT_OBJ, string.Empty), SecurePrefs.GetString (KEY_GUILD_OBJ, string.Empty)); }
	}

	public static void RefleshMe(Action<Account> done = null, Action failed = null)
	{
		// Fetches the local account, then refreshes Server.Player. done gets the fetched account
		// whether that refresh completes or throws synchronously. failed runs only if Get itself
		// fails.
		GuildAccount.Get (GuildAccount.PlayerId, (Account obj) => {
			Debug.Log("[GuildAccount] Reflesh player data");
			try{
				Server.Player.myPlayer().reflesh (()=>{
					if(done != null)done (obj);
				});
			}catch(Exception e){
				Debug.LogError ("[RefleshMe] Old Data Reflesh Failed:" + e.ToString ());
				if(done != null)done (obj);
			}
		}, () => {
			if(failed != null)failed ();
		});
	}

	public static void SendBackup()
	{
		Debug.Log ("[GuildAccount] Send Backup..");
		GAuth.Client client = GuildConnecter.client;
		string ep = "/users/backups/" + PlayerId;
		var g_body = new Dictionary<string, string> ();
		// The backup body is the stored string under FlagManager.OBJECT_SERVER_PLAYER, or an empty
		// string if nothing is stored.
		g_body.Add ("backup",SecurePrefs.GetString (FlagManager.OBJECT_SERVER_PLAYER, string.Empty));

		var success = new Action<string> ((string s) => {
			Debug.Log ("[GuildAccount:SendBackup] Succeeded.");
		});
		var failure = new Action<HTTPError> ((HTTPError e) => {
			Debug.LogWarning ("[GuildAccount:SendBackup] Failed.\n" + e.body);
		});
		client.PostWithAuth(ep, g_body, success, failure);
	}

	/// <summary>
	/// Makes two chained requests: first the user, then the user's guild if the user has one.
	/// done_info fires once, with the combined Account.
	/// </summary>
	public static void Get(string playerid, Action<Account> done_info, Action failed = null)
	{
		string ep = "/users/" + playerid;
		Action<string> success = (string str) => {
			string guildId = KSParser.Parse(str).ToObject<Account>().guild;
			 
			// Caching only for the local player keeps Me from ever returning another user's data.
			if(playerid == PlayerId)
			{ SecurePrefs.SetString(KEY_ACCOUNT_OBJ, str); }
			
			if(guildId == null)
			{
				done_info ( Account.Get(str, null) );
			}else{
				// The captured ep is reused for the guild request; the user request has already
				// been sent with the user path.
				ep = "/guilds/" + guildId;
				Action<string> g_success = (string g_str) => {
					if(playerid == PlayerId)
					{ SecurePrefs.SetString(KEY_GUILD_OBJ, g_str); }

					done_info (Account.Get (str, g_str) );
				};
				// If the guild fetch fails, failed runs and done_info never does, although the
				// account JSON for the local player is already cached.
				GuildConnecter.client.Get(ep, GuildConnecter.AppendToken(null), g_success, (HTTPError g_e) => {
					Debug.LogWarning("[GuildAccount:Get] Guild get is failed:" + g_e.body);
					if(failed != null)failed();
				});
			}
		};
		Action<HTTPError> failure = (HTTPError d) => {
			Debug.LogWarning("[GuildAccount:Get] Get is failed:" + d.body);
			if(failed != null)failed();
		};

		GuildConnecter.client.Get (ep, GuildConnecter.AppendToken (null), success, failure);
	}

	/// <summary>
	/// callback runs only after both the increment and the following RefleshMe succeed. If either
	/// fails, only a log line is written and callback never runs.
	/// </summary>
	public static void IncreaseCoins(int num, Action callback = null)
	{

		Debug.Log ("[GuildAccount:IncrCoins] add coins.. :" + num);
		GAuth.Client client = GuildConnecter.client;
		string ep = "/users/" + PlayerId + "/coins/incr";
		var g_body = new Dictionary<string, string> ();
		g_body.Add ("amount", num.ToString ());

		var success = new Action<string> ((string s) => {
			Debug.Log ("[GuildAccount:IncrCoins] succeed. incrCoin :" + num);
			GuildAccount.RefleshMe (
				(a)=>{if(callback != null)callback();}, 
				null);
		});
		var failure = new Action<HTTPError> ((HTTPError e) => {
			Debug.LogError ("[GuildAccount:IncrCoins] error:" + e.ToString ());
		});
		client.PostWithAuth(ep, g_body, success, failure);
	}


	public static void SetCoins(int num)
	{
		Debug.Log ("[GuildAccount:SetCoins] setCoinStart.");
		GAuth.Client client = GuildConnecter.client;
		string ep = "/users/" + PlayerId + "/coins/set";
		var g_body = new Dictionary<string, string> ();
		// This endpoint takes the value under the key "num", while the incr and decr endpoints use
		// "amount".
		g_body.Add ("num", num.ToString ());

		var success = new Action<string> ((string s) => {
			Debug.Log ("[GuildAccount:SetCoins] succeed. setCoin To:" + num);
			GuildAccount.RefleshMe ();
		});
		var failure = new Action<HTTPError> ((HTTPError e) => {
			Debug.LogError ("[GuildAccount:SetCoins] error:" + e.body);
		});
		client.PostWithAuth (ep, g_body, success, failure);
	}

	public static void DecreaseCoins(int num)
	{
		GAuth.Client client = GuildConnecter.client;
		string ep = "/users/" + PlayerId + "/coins/decr";
		var g_body = new Dictionary<string, string> ();
		g_body.Add ("amount", num.ToString ());

		var success = new Action<string> ((string s) => {
			Debug.Log ("[GuildAccount:DecrCoins] succeed. decrCoin :" + num);
			GuildAccount.RefleshMe ();
		});
		var failure = new Action<HTTPError> ((HTTPError e) => {
			Debug.LogError ("[GuildAccount:DecrCoins] error:" + e.ToString ());
		});
		// Unlike the other coin calls, this one uses client.Post with the token appended to the
		// body through GuildConnecter.AppendToken, instead of PostWithAuth.
		client.Post(ep, GuildConnecter.AppendToken(g_body), success, failure);
	}
}
