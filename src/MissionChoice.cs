/*
 * One entry in the mission list. Initialize labels it from a Mission. Given a Photon room list, it
 * also shows how many players are in rooms for this mission and how many wait in open rooms.
 * OnClick either shows a notice for a locked mission or stores it as Mission.selectedData and
 * opens the online/offline choice.
 */
using System;
using UnityEngine;
using System.Collections;
using GAuth;

public class MissionChoice : MonoBehaviour {
	
	public int Id;
	public Mission MyMission;
	
	public bool CALLFROMLOBBY;
	
	private bool isDialogShowing;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Initialize(int id,Mission mission,ListX<RoomInfo> roomList = null){
		this.Id = id;
		this.MyMission = mission;
		System.Collections.ArrayList children = ScreenUtil.getChildren(gameObject,new System.Collections.ArrayList());
		Player.findObject(transform,"MissionName").GetComponent<UILabel>().text = MyMission.Data.MissionName;
		Player.findObject(transform,"Stamina").GetComponent<UILabel>().text = string.Empty;
		Player.findObject(transform,"MissionTimem").GetComponent<UILabel>().text = LanguageManager.getString(39) + ":" + MyMission.Data.Stamina;
		

		String[] online_one = new String[]{"online","offline"};
		
		if(MyMission.Data.isOnlineEnabled && MyMission.Data.isOfflineEnabled){
			online_one = new String[]{"online","offline"};
		}else if(MyMission.Data.isOnlineEnabled && !MyMission.Data.isOfflineEnabled){
			online_one = new String[]{"none","online"};
		}else if(!MyMission.Data.isOnlineEnabled && MyMission.Data.isOfflineEnabled){
			online_one = new String[]{"none","offline"};
		}else if(!MyMission.Data.isOnlineEnabled && !MyMission.Data.isOfflineEnabled){
			online_one = new String[]{"none","none"};
		}
		
		if(MSManager.CALLFROMLOBBY){
			online_one = new String[]{"none","online"};
		}
		
		if(roomList != null){
			// A room counts for this mission only if its "missionId" custom property equals the
			// mission Id; rooms without that key are excluded.
			ListX<RoomInfo> matchedList = roomList.Filter(prop=>{
				if(prop.customProperties.ContainsKey("missionId")){
					Debug.Log("Contains Key!!");
					return (((int) prop.customProperties["missionId"]) == mission.Data.Id);
				}else{
					return false;
				};
			});
			Debug.Log("[MissionChoice] MissionId:" + mission.Data.Id + " / roomNum:" + matchedList.Count);
			int playerNum = matchedList.Sum(p=>p.playerCount);
			// Waiting rooms must have isWaiting true and be open and visible.
			ListX<RoomInfo> waitingList = matchedList.Filter(p=>{
				if(p.customProperties.ContainsKey("isWaiting")){
					return (((bool) p.customProperties["isWaiting"])) &&
					p.open && p.visible;
				}else{
					return false;
				};
			});
			
			int waitingPlayerNum = waitingList.Sum(p=>p.playerCount);
			
			if(playerNum != 0){
				Player.findObject(transform,"Status").gameObject.SetActive(true);
				// Matching rooms with 2, 3 and 1 players, where only the first is waiting, give
				// AA=6 and BB=2 in string 350.
				Player.findObject(transform,"Status").GetComponent<UILabel>().text = LanguageManager.getString(350).Replace("AA",playerNum.ToString()).Replace("BB",waitingPlayerNum.ToString());
			}else{
				// The status is hidden when no one is in a matching room or no room list was
				// given.
				Player.findObject(transform,"Status").gameObject.SetActive(false);
			}
			
		}else{
			Player.findObject(transform,"Status").gameObject.SetActive(false);
		}
		Player.findObject(transform,"clear").SetActive(mission.Data.isCleared);
		// Locked missions stay clickable but their name is dimmed to 0.3 alpha.
		Player.findObject(transform,"MissionName").GetComponent<UILabel>().alpha = (mission.Data.isOpened)?1:0.3f;
	}

	public void OnClick(){
		// Only the locked-mission dialog's callback clears this flag. After an opened mission is
		// chosen, this entry ignores further clicks.
		if(isDialogShowing)return;
		isDialogShowing = true;
		if(!MyMission.Data.isOpened){
			// The list is hidden while the dialog is up and restored when it closes.
			MSManager.manager.CurrentScrollView.SetActive(false);
			SimpleDialog.showDialog(SimpleDialog.DialogType.Inform,LanguageManager.getString(387),delegate(){
				isDialogShowing = false;
				MSManager.manager.CurrentScrollView.SetActive(true);
			},null);
			return;
		}
		Mission.selectedData = MyMission.Data;
		MSManager.manager.showOnlineSelect();
	}
}
