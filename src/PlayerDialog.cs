/*
 * Fills a popup with a player's name, guild and picture, and can open that player's profile page
 * in a web view. Close, or a "return" message from the web view, destroys the popup and clears
 * PlayerMarker.isLocked so another marker can be opened.
 */
using UnityEngine;

public class PlayerDialog : MonoBehaviour {
	public GuildAccount.Account info;
	public Texture texSrc;
	UITexture texture;
	UILabel label;
	UILabel guild;
	WebViewManager webView;
	NowLoading loading;
	// Use this for initialization
	void Start () {
		texture = transform.FindChild ("pict").gameObject.GetComponent<UITexture> ();
		label = transform.FindChild ("name").gameObject.GetComponent<UILabel> ();
		guild = transform.FindChild ("guild").gameObject.GetComponent<UILabel> ();
		label.text = info.name;
		guild.text = info.guildObj.name;
		// The shown texture comes from texSrc, but only when the account has a profile picture.
		if (info.profilePic != null) {
			texture.mainTexture = texSrc;
		}

	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Close(){
		ScreenUtil.shakeUI(gameObject, 0.3f, 1, 0, 1, false);
		SimpleTimer.setTimer(0.3f, ()=>{
			Destroy(gameObject);
			PlayerMarker.isLocked = false;
		});
	}

	public void OpenSite(){
		webView= WebViewManager.ShowWebView("http://profiles.example/users/"+info.id+"/profile",OnMessageReceived, true, true);
		ScreenUtil.shakeUI(gameObject, 0.3f, 1, 0, 1, false);
	}

	void OnMessageReceived(string msg) {
		// Messages arrive URL-escaped and are decoded before the prefix test.
		msg = System.Uri.UnescapeDataString(msg);
		Debug.Log("[WebView] "+msg);
		if(msg.StartsWith("return")){
			PlayerMarker.isLocked = false;
			Destroy(gameObject);
			webView.Close();			
		}
	}
		
	/// <summary>
	/// The handler gets the text after the prefix; for example, "returnabc" with "return" passes
	/// "abc".
	/// </summary>
	private void MessageHandle(string sentence,string HandleName,System.Action<string> Handler){
		if(sentence.StartsWith(HandleName)){
			Handler(sentence.Substring(HandleName.Length));
		}
	}

}
