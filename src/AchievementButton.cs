/*
 * Drives the achievement button. Half a second after start it asks the server for achievement
 * status and shows an unread-count badge. It then offers either a gold dialog or an achievement
 * dialog. The gold path fetches /achievement/getall behind a loading indicator and then loads the
 * Hotel scene. The achievement path opens a web view; its "return" message closes the view,
 * refreshes the account and stamina bar, and re-checks the badge, with the webView field linking
 * showAchievement to ReceiveMessage.
 */
using UnityEngine;
using System;

/// <summary>
/// Plain data holder filled from the server's achievement object by ToObject; AchievementDialog
/// reads titles by language name.
/// </summary>
public class Achievement {
	public string id {get; set;}
	public string reward {get; set;}
	public int rewardNum {get; set;}
	public KSParser.PSValue titles {get; set;}
	public int progressMax {get; set;}
	public int progress {get; set;}
	public bool isPresentReceived {get; set;}
}

public class AchievementButton : MonoBehaviour {
	const float DISMISS_DISTANCE = 0.3f;
	
	/// <summary>
	/// Resolves through the scene hierarchy on every access, so it needs an object named UI Root
	/// with an achievement child.
	/// </summary>
	public static AchievementButton instance {
		get {
			return GameObject.Find("UI Root").transform.FindChild("achievement").GetComponent<AchievementButton>();
		}
	}
	
	WebViewManager webView;

	// Use this for initialization
	void Start () {
		SimpleTimer.setTimer(0.5f, ()=>{

		GuildConnecter.client.Get(
		"/achievement/check",
		GuildConnecter.AppendToken(null),
		(string s) =>{
			Debug.Log("[Achievement:Check] result:" + s);
			KSParser.PSValue result = KSParser.Parse(s);
			// The badge count is capped at 9, so 12 unread shows as 9.
			int unreadNum = Mathf.Min(result.Get("unreadNum").ToInt(), 9);
			if(unreadNum > 0){
				GameObject badge = transform.FindChild("badge").gameObject;
				badge.SetActive(true);
				badge.transform.FindChild("Label").GetComponent<UILabel>().text = unreadNum.ToString();
				ScreenUtil.shakeUI(badge, 0.4f, 0.0f, 1f, 1f, false);
			}
			// Gold takes precedence: when isGoldNotify is true, any achievement in the same reply
			// is not shown.
			if(result.Get("isGoldNotify").ToBool()){ //ゴールドがもらえた
				AchievementDialog.ShowGold(() =>{
					Debug.Log("[GoldNotify] callback");
					NowLoading nowLoading = NowLoading.show();
					GuildConnecter.client.Get(
					"/achievement/getall",
					GuildConnecter.AppendToken(null),
					(string sss) =>{
						nowLoading.end();
						// After getall succeeds, the screen blacks out and the Hotel scene is
						// loaded.
						ScreenUtil.blackOut(1, 0f, ()=>{
							Application.LoadLevel("Hotel");
						},1500);
					},
					(GAuth.Client.HTTPError e) =>{nowLoading.end();Debug.LogError("[AchievementButton] error:" + e.body);
						SimpleDialog.showDialog(SimpleDialog.DialogType.Inform, LanguageManager.getString(78), null, null);
					}
					);
				});
			}else if(result.Get("achievement").ToString() != null){ //ゴールドではない
				Achievement a = result.Get("achievement").ToObject<Achievement>();
				AchievementDialog.ShowAchievement(a, () =>{
					showAchievement();
				});
			}
		},
		(GAuth.Client.HTTPError e)=>{
			Debug.LogError("[Achievement:check] error:" + e);
		});})

		;
	}
	// Update is called once per frame
	void Update () {
	
	}
	
	public void showAchievement(){
		webView = WebViewManager.ShowWebView("http://guild.example/achievement", ReceiveMessage, false, true);
	}
	
	/// <summary>
	/// Only messages starting with "return" close the web view; MessageHandle ignores all others.
	/// </summary>
	void ReceiveMessage( string msg ){
		MessageHandle( msg, "return", (data)=>{
			webView.Close();
			webView = null;
			GuildAccount.RefleshMe((a)=>{
				StaminaBar.RefleshPlayerData();
				Debug.Log("[Achievement:Reflesh] ok!");
				GuildConnecter.client.Get(
					"/achievement/check",
					GuildConnecter.AppendToken(null),
					(string s) =>{
						Debug.Log("[Achievement:Check] result:" + s);
						KSParser.PSValue result = KSParser.Parse(s);
						int unreadNum = Mathf.Min(result.Get("unreadNum").ToInt(), 9);
						// Unlike the check in Start, this one also hides the badge when the count
						// drops to zero.
						GameObject badge = transform.FindChild("badge").gameObject;
						if(unreadNum > 0){
							badge.SetActive(true);
							badge.transform.FindChild("Label").GetComponent<UILabel>().text = unreadNum.ToString();
						}else{
							badge.SetActive(false);
						}
					},
					null
					);
				}, null);
		});
	}
	
	/// <summary>
	/// Calls Handler with the text after the prefix, so "returnabc" with prefix "return" passes
	/// "abc".
	/// </summary>
	void MessageHandle( string sentence, string HandleName, Action<string> Handler )
	{
		if ( sentence.StartsWith( HandleName ) )
		{
			Handler( sentence.Substring( HandleName.Length ) );
		}
	}
	
	/// <summary>
	/// Hide and Show shift the button horizontally by DISMISS_DISTANCE in opposite directions over
	/// 0.7 seconds.
	/// </summary>
	public void Hide(){
		ScreenUtil.moveUI(gameObject, new Vector2(-DISMISS_DISTANCE, 0), 0.7f, ScreenUtil.CURVEMODE_EASEOUT, false, 0f, false, false);
	}
	
	public void Show(){
		ScreenUtil.moveUI(gameObject, new Vector2(DISMISS_DISTANCE, 0), 0.7f, ScreenUtil.CURVEMODE_EASEOUT, false, 0f, false, false);
	}
	
}
