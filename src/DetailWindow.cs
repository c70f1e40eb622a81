/*
 * Fills the mission detail panel from Mission.selectedData and handles its accept and back
 * buttons. The static isInTransition flag blocks repeat clicks while a game start or slide-out is
 * under way. Start resets it, and MSManager clears it when a stamina confirmation is cancelled or
 * fails.
 */
using UnityEngine;
using System;
using GAuth;

public class DetailWindow : MonoBehaviour {
	
	public static bool isInTransition;
	
	// Use this for initialization
	void Start () {
		DetailWindow.isInTransition = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Initialize(){
		Player.findObject(transform,"MissionName").GetComponent<UILabel>().text = Mission.selectedData.MissionName;
		addText("MissionClient",Mission.selectedData.MissionClientName);
		addText("MissionSummary",Mission.selectedData.MissionSummary);
		ScreenUtil.setMultipleLine(Player.findObject(transform,"MissionDetail"),Mission.selectedData.MissionDetail,27);
		addText("MissionTimem",Mission.selectedData.MissionTimem + " " + LanguageManager.getString(41));
		addText("MissionStamina"," " + Mission.selectedData.Stamina);
		addText("MissionRewards",Mission.selectedData.RewardSummary);
	}
	
	void addText(String labelName,String addtext){
		UILabel label = Player.findObject(transform,labelName).GetComponent<UILabel>();
		// Keeps only the label text before the first full-width colon, localizes it and appends
		// the value after a new colon. Repeated calls therefore replace the value instead of
		// stacking it: "Rewards：old" becomes "Rewards：" + addtext.
		label.text = LanguageManager.languageReplace(label.text.Split(new string[]{"："},StringSplitOptions.None)[0]) + "：" + addtext;
	}
	
	public void OnClickAccept(){
		if(isInTransition)return;
		// The flag is set after the call, so clicks are locked even though StartGame may still be
		// waiting on a dialog.
		MSManager.manager.StartGame(Mission.isOnlineMode);
		isInTransition = true;
	}

	public void OnClickBack(){
		if(isInTransition)return;
		ScreenUtil.moveUI(gameObject,new Vector2(1f,0),1f,ScreenUtil.CURVEMODE_EASEIN,false,0,false,true);
		MSManager.manager.backFromDetail();
		isInTransition = true;
	}
}
