/*
 * Creates the notification manager from a Resources prefab and shows received messages in a
 * three-second NotificationDialog. Register sends the stored push device token to the notify
 * server's /register endpoint, together with the player id and current language name. If
 * PlayerPrefs has no "device-token" entry, it only logs a warning.
 */
using UnityEngine;
using System.Collections.Generic;
using GAuth;
using static GAuth.Client;

public class NotificationManager : MonoBehaviour {
	private const string Server_Base_Url = "http://notify.example";
	NotificationManager manager;
	// Use this for initialization
	void Start () {
		manager = this;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public static void Initialize(){
		GameObject notifyManager = (GameObject)GameObject.Instantiate (Resources.Load ("ScreenUtil/NotificationManager"));
		notifyManager.name = "NotificationManager";
		// The new object is parented under "Managers" only when that object exists, and otherwise
		// stays at the scene root.
		if (GameObject.Find ("Managers") != null) {
			notifyManager.transform.parent = GameObject.Find ("Managers").transform;
		}
	}
	
	public void receiveNotification(string message){
		Debug.Log ("[Notification] notification received : " + message);
		NotificationDialog.show (message,3.0f);
	}

	public static void Register(){
		Debug.Log ("[NotificationManager:Register] ");
		// An empty stored token is treated the same as a missing one.
		if(PlayerPrefs.GetString("device-token", string.Empty) == string.Empty){
			Debug.LogWarning("[NotificationManager:Register] device-token not found..");
		}else{
			string deviceType = null;
			deviceType = "android";
			Debug.Log("[NotificationManager:Register] device-token found:" + PlayerPrefs.GetString("device-token"));
			string url = Server_Base_Url + "/register";
			Dictionary<string,string> param = new Dictionary<string,string>();
			param.Add("player_id", GuildAccount.PlayerId);
			param.Add("device_token", PlayerPrefs.GetString("device-token"));
			param.Add("device_type", deviceType);
			param.Add("lang", LanguageManager.LANG_NAMES[LanguageManager.nowLanguage]);
			// The outcome is only logged, so failures are not retried and nothing is reported to
			// the caller.
			SimpleHttp.Post(url, param , (string s) =>
			                {Debug.Log("[NotificationManager:Register] register succeed! : " + s);}
								,
							(HTTPError e) =>
							{ Debug.LogWarning("[NotificationManager:Register] register failed.. : " + e.body);}
							);
		}
	}
}
