/*
 * Builds the achievement dialog or the gold dialog from one prefab, keeping the open instance and
 * its callback in static fields. ShowAchievement and ShowGold each set up the prefab's buttons and
 * text, then store the dialog and the OK action. OnClickButton, wired on the prefab's buttons,
 * fades and destroys that dialog and runs the stored action once.
 */
using UnityEngine;
using System;

public class AchievementDialog : MonoBehaviour {

	/// <summary>
	/// Loaded once when the class is first used, and shared by both Show methods.
	/// </summary>
	static GameObject dialogPrefab = (GameObject)Resources.Load("ScreenUtil/AchievementDialog");
	static int lineMax = 21;
	/// <summary>
	/// Holds the action from whichever Show ran last; opening a second dialog before the first
	/// closes replaces both this and the dialog reference.
	/// </summary>
	static Action onClick;
	
	public static void ShowAchievement(Achievement a, Action onClickOK){
		GameObject go = (GameObject)Instantiate(dialogPrefab);
		GameObject sentence = go.transform.FindChild("sentence").gameObject;
		Transform title = go.transform.FindChild("title");
		string message = a.titles.Get(LanguageManager.LANG_NAMES[LanguageManager.nowLanguage]).ToString();
		
		Transform okButton = go.transform.FindChild("okButton");
		Transform cancelButton = go.transform.FindChild("cancelButton");
		okButton.gameObject.SetActive(true);
		cancelButton.gameObject.SetActive(true);
		okButton.FindChild("Label").GetComponent<UILabel>().text = LanguageManager.getString(396); //みにいく
		cancelButton.FindChild("Label").GetComponent<UILabel>().text = LanguageManager.getString(9); //とじる
		
		go.transform.FindChild("longButton").gameObject.SetActive(false);
		
		title.GetComponent<UILabel>().text = LanguageManager.getString(392);
		
		// Passes lineMax (21) as the wrapping limit for the localized message.
		ScreenUtil.setMultipleLine(sentence,message,lineMax);
		ScreenUtil.fadeUI(go,0.3f,0.0f,0.0f,1.0f,true);
		ScreenUtil.ScaleUI(go,new Vector3(20,0),0.1f,ScreenUtil.CURVEMODE_NONE,0.0f,true);

		dialog = go;
		onClick = onClickOK;
	}

	public static void ShowGold(Action onClickOK){
		GameObject go = (GameObject)Instantiate(dialogPrefab);
		GameObject sentence = go.transform.FindChild("sentence").gameObject;
		Transform title = go.transform.FindChild("title");
		
		go.transform.FindChild("okButton").gameObject.SetActive(false);
		go.transform.FindChild("cancelButton").gameObject.SetActive(false);
		
		go.transform.FindChild("longButton").gameObject.SetActive(true);
		
		title.GetComponent<UILabel>().text = LanguageManager.getString(392);
		ScreenUtil.setMultipleLine(sentence,LanguageManager.getString(393),lineMax); //1000G ゲットしたぜ！　なんでだぜ！　→　アカウントページに行って使ってね
		
		Transform longButton = go.transform.FindChild("longButton");
		UIButton lb = longButton.GetComponent<UIButton>();
		longButton.transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.getString(395); //どれ
		ScreenUtil.fadeUI(go,0.3f,0.0f,0.0f,1.0f,true);
		ScreenUtil.ScaleUI(go,new Vector3(20,0),0.1f,ScreenUtil.CURVEMODE_NONE,0.0f,true);
		
		dialog = go;
		onClick = onClickOK;
	}
	
	static GameObject dialog;
	
	public void ウィンドウを閉じる(){

		ScreenUtil.fadeUI(dialog,0.3f,0.1f,1.0f,0.0f,true);
		
		// Destruction waits 0.4 seconds so the fade started above can run first.
		SimpleTimer.setTimer(0.4f,()=>{
			Destroy(dialog);
			dialog = null;
		});

	}
	
	/// <summary>
	/// Closes the dialog, then runs the stored action at most once by clearing it after the call.
	/// </summary>
	public void OnClickButton()
	{
		ウィンドウを閉じる ();
		if(onClick != null){
			onClick();
			onClick = null;
		}
	}
}
