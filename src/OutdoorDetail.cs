/*
 * Shows one MMO room's details inside the outdoor menu: a title for the room's mode,
 * join/cancel/start buttons, member counts, the average member level and a paged member list. Show
 * stores the room, draws it and replaces MMONetwork.RoomStatusChangedDelegate so that each server
 * status change redraws this page; Dismiss gives that delegate back to OutdoorGameManager. OnJoin
 * either leaves the room the player is in, or checks that the room still exists and then joins it,
 * going straight into play when the game has already started. The owning menu must set callback
 * and updateButton before Show, since both are invoked without null checks.
 */
using UnityEngine;
using System;
using System.Linq;
using static GuildAccount;

public class OutdoorDetail : MonoBehaviour {
	
	private MMORoom room;
	public Action callback;
	public Action<int> updateButton;
	private NowLoading loading;
	/// <summary>
	/// Rebuilt on each UpdateInformation and handed to every list row; the average-level poll waits
	/// until its count equals room.AllMembers.Count.
	/// </summary>
	public ListX<Account> AllPlayers;
	
	/// <summary>
	/// Rows per member page in ShowList; item_offset is the vertical anchor step between
	/// consecutive rows.
	/// </summary>
	private int item_num = 11;
	private float item_offset = 0.08f;

	// Use this for initialization
	public void Start () {
		transform.FindChild("upper_chat").gameObject.SetActive(false);
		transform.FindChild("upper_normal").gameObject.SetActive(true);
	}
	
	public void Show(MMORoom r){
		room = r;
		UpdateInformation();
		
		// when mmonetwork roomStatusChanged
		MMONetwork.RoomStatusChangedDelegate = (MMORoom oldRoom) => {
			if(MMONetwork.Room != null && oldRoom != null){
				OutdoorGameManager.instance.OnRoomStatusChange(oldRoom);
			}
			// get new room status
			if(MMONetwork.Room != null && MMONetwork.Room.id == room.id)
				room = MMONetwork.Room;
			// update infomation
			UpdateInformation();
		};
		transform.FindChild("upper_chat").gameObject.SetActive(false);
		transform.FindChild("upper_normal").gameObject.SetActive(true);
		transform.parent.FindChild("chat").FindChild("Label").GetComponent<UILabel>().text = LanguageManager.getString(333);
		
		// If the server no longer knows the room, checkRoomExist closes the page through OnBack.
		checkRoomExist();
	}
	
	/// <summary>
	/// A null reply means the room is gone, so the page goes back before NotFound runs; both
	/// callbacks are optional and only Existing runs on success.
	/// </summary>
	private void checkRoomExist(Action Existing = null, Action NotFound = null){
		MMONetwork.ReqRoomInfo((MMORoom tmp_r) => {
			if(tmp_r == null){
				OnBack();
				Debug.Log("Room(" + room.id + ") is not found.");
				if(NotFound != null){
					NotFound();
				}
				return;
			}
			if(Existing != null){
				Existing();
			}
		}, room.id);
	}
	
	/// <summary>
	/// Redraws the whole page from the current room snapshot. It is called from Show, from the
	/// status delegate and after a successful join.
	/// </summary>
	private void UpdateInformation(){
		string type;
		if(room.mode == "BATTLE"){
			type = LanguageManager.getString(356);
		} else if(room.mode == "FREE"){
			type = LanguageManager.getString(299);
		} else if(room.mode == "TAIMAN"){
			type = LanguageManager.getString(394);
		} else {
			// GUILD and any unrecognised mode share this title.
			type = LanguageManager.getString(300);
		}
		
		transform.FindChild("upper_normal").FindChild("title").GetComponent<UILabel>().text = type;
		
		bool isMyTeamExist = room.teams.Find(t => t.guildId == Me.guild) != null;
		int mGuildMemberNum = 0;
		// Any exception while reading myTeam leaves the count at 0 and is only logged.
		try{
			if(room.mode == "GUILD" && isMyTeamExist)
				mGuildMemberNum = room.myTeam.members.Count;
		} catch(System.Exception e){
			Debug.LogWarning("[OutdoorDetail] GuildMemberNumCalcutlationFailed:" + e.ToString());
		}

		Debug.Log("[OutdoorDetail] GuildMemberNum:" + mGuildMemberNum);
		bool isJoinable = room.memberNum < room.maxMemberNum && room.startTime < 0 &&
			!(
				room.mode == "GUILD" && (
					(!isMyTeamExist && room.teamNum == 2) ||
					mGuildMemberNum >= room.maxMemberNum / 2 ||
					Me.guild == null
				)
			);
		bool me = false;
		if(MMONetwork.Room != null && room.id == MMONetwork.Room.id)
			me = true;
		bool isJoined = !me && MMONetwork.Room != null;
		
		// joinの表示 または cancelの表示
		if(!isJoined && isJoinable && !me){
			enableChatButton(false);
			transform.FindChild("upper_normal").FindChild("back").gameObject.SetActive(true);
			transform.FindChild("upper_normal").FindChild("join").gameObject.SetActive(true);
			transform.FindChild("upper_normal").FindChild("join").gameObject.GetComponent<UISprite>().spriteName = "om_join";
			transform.FindChild("upper_normal").FindChild("join").gameObject.GetComponent<UIButton>().normalSprite = "om_join";
			transform.FindChild("upper_normal").FindChild("join").FindChild("Label").gameObject.GetComponent<UILabel>().text = LanguageManager.getString(301);
		} else if(me) {
			enableChatButton(true);
			transform.FindChild("upper_normal").FindChild("back").gameObject.SetActive(false);
			transform.FindChild("upper_normal").FindChild("join").gameObject.SetActive(true);
			transform.FindChild("upper_normal").FindChild("join").gameObject.GetComponent<UISprite>().spriteName = "om_cancel";
			transform.FindChild("upper_normal").FindChild("join").gameObject.GetComponent<UIButton>().normalSprite = "om_cancel";
			transform.FindChild("upper_normal").FindChild("join").FindChild("Label").gameObject.GetComponent<UILabel>().text = LanguageManager.getString(302);
		} else {
			enableChatButton(false);
			transform.FindChild("upper_normal").FindChild("back").gameObject.SetActive(true);
			transform.FindChild("upper_normal").FindChild("join").gameObject.SetActive(false);
		}
		
		// startの表示
		transform.FindChild("upper_normal").FindChild("start").gameObject.SetActive(room.isMaster && room.memberNum >= 2 && !room.isGameStarted);
		
		// The "--" placeholder is swapped for the average level once every member's account is in
		// AllPlayers.
		transform.FindChild("upper_normal").FindChild("info_r").gameObject.GetComponent<UILabel>().text = room.maxMemberNum.ToString() + "\n--\n ";
		transform.FindChild("upper_normal").FindChild("info_l").gameObject.GetComponent<UILabel>().text = LanguageManager.getString(303) + " (" + room.memberNum.ToString() + ")";
		
		AllPlayers = new ListX<Account>();
		// The callback returns true while AllPlayers is still short of room.AllMembers, and false
		// after writing the rounded mean of sync.level; an account without sync counts as level 1.
		// Example: levels 3, 4 and 6 give 13/3 = 4.33, shown as 4.
		CyclicTimer.WhileAsync(() => {
			if(AllPlayers.Count == room.AllMembers.Count){
				transform.FindChild("upper_normal").FindChild("info_r").gameObject.GetComponent<UILabel>().text = transform.FindChild("upper_normal").FindChild("info_r").gameObject.GetComponent<UILabel>().text.Replace("--",
				Mathf.RoundToInt(AllPlayers.Sum(m => {
					if (m.sync == null){
    					Debug.LogError("[OutdoorDetail] " + m.name + " does not have SyncObject");
 						return 1;
    				}
    				
    				return m.sync.level;
				}) / (float)AllPlayers.Count).ToString());
				return false;
			} else {
				return true;
			}
		}, 0);
		
		// Each redraw restarts the member list at the first page.
		ShowList(0);
		
		
	}
	
	/// <summary>
	/// The chat tab and the three mode tabs on the parent menu are never shown together.
	/// </summary>
	private void enableChatButton(bool isChatEnable){
		transform.parent.FindChild("guild").gameObject.SetActive(!isChatEnable);
		transform.parent.FindChild("free").gameObject.SetActive(!isChatEnable);
		transform.parent.FindChild("taiman").gameObject.SetActive(!isChatEnable);
		transform.parent.FindChild("chat").gameObject.SetActive(isChatEnable);
	}
	
	/// <summary>
	/// Draws one page of members starting at index now, at most item_num rows, each cloned from the
	/// raw template. Example: now 11 with 15 members gives rows for members 11 to 14. It then
	/// reports the member count to updateButton so the menu's arrows match.
	/// </summary>
	public void ShowList(int now){
		now = Mathf.Max(now, 0);
		var list = transform.FindChild("list");
		var raw= list.FindChild("raw").gameObject;
		// The template is switched on so its clones start active, and it is switched off again
		// after the loop.
		raw.SetActive(true);
		var AllMemberList = room.AllMembers;
		
		for(int i = 0; i < list.childCount; i++){
			var item = list.GetChild(i);
			if(item.gameObject.name.Contains("item")){
				// Unity's Destroy takes effect later, so childCount and the child indices stay
				// stable during this loop.
				Destroy(item.gameObject);
			}
		}
		
		float y = raw.GetComponent<UIAnchor>().relativeOffset.y;
		for(int i = 0; i < item_num; i++){
			if((i + now) >= AllMemberList.Count)
				break;
			var newitem = (GameObject)Instantiate(raw);
			var playerId = AllMemberList[i + now];
			newitem.GetComponent<UIAnchor>().relativeOffset = new Vector2(newitem.GetComponent<UIAnchor>().relativeOffset.x, newitem.GetComponent<UIAnchor>().relativeOffset.y - item_offset * i);
			
			newitem.name = "item_"+i;
			newitem.GetComponent<PlayerListComponent>().playerId = playerId;
			newitem.GetComponent<PlayerListComponent>().room = room;
			newitem.GetComponent<PlayerListComponent>().allPlayers = AllPlayers;
			newitem.transform.parent = list;
		}
		
		raw.SetActive(false);
		
		updateButton(AllMemberList.Count);
		
	}
	
	/// <summary>
	/// Gives the status delegate and chat back first, then lets the menu show its top list.
	/// </summary>
	public void OnBack(){
		Dismiss();
		callback();
	}
	
	/// <summary>
	/// Also called by OutdoorMenu.Dismiss, so closing the menu returns room status changes to
	/// OutdoorGameManager.
	/// </summary>
	public void Dismiss(){
		MMONetwork.RoomStatusChangedDelegate = OutdoorGameManager.instance.OnRoomStatusChange;
		transform.FindChild("upper_chat").gameObject.GetComponent<ODChat>().Dismiss();
		OutdoorChat.Dismiss();
		enableChatButton(false);
	}
	
	public void OnChatSwitched(){
		Debug.Log("OnChatSwitched");
		// An active chat header means chat mode is on, so the button switches back to normal;
		// otherwise it opens both the in-page chat and the overlay chat.
		if(transform.FindChild("upper_chat").gameObject.activeSelf){
			UpdateChatComponent(true);
			OutdoorChat.Dismiss();
			
		} else {
			UpdateChatComponent(false);
			OutdoorChat.Show(new Action(() => {
				// When OutdoorChat.Show calls back, the page returns to the normal header.
				UpdateChatComponent(true);
			}), 45);
		}
	}
	
	/// <summary>
	/// true restores the normal header and closes the in-page chat; false opens it. The parent's
	/// chat tab label is swapped to match.
	/// </summary>
	private void UpdateChatComponent(bool isAlreadyChatMode){
		if(isAlreadyChatMode){
			transform.FindChild("upper_chat").gameObject.SetActive(false);
			transform.FindChild("upper_normal").gameObject.SetActive(true);
			transform.parent.FindChild("chat").FindChild("Label").GetComponent<UILabel>().text = LanguageManager.getString(333);
			transform.FindChild("upper_chat").gameObject.GetComponent<ODChat>().Dismiss();
		} else {
			transform.FindChild("upper_chat").gameObject.SetActive(true);
			transform.FindChild("upper_normal").gameObject.SetActive(false);
			transform.parent.FindChild("chat").FindChild("Label").GetComponent<UILabel>().text = LanguageManager.getString(9);
			transform.FindChild("upper_chat").gameObject.GetComponent<ODChat>().Show();
		}
	}
	
	/// <summary>
	/// The same button cancels or joins, decided by the same id comparison that UpdateInformation
	/// uses for me.
	/// </summary>
	public void OnJoin(){
		bool me = false;
		// if I'm in this room
		if(MMONetwork.Room != null && room.id == MMONetwork.Room.id)
			me = true;
		if(me){ // exit
			// The loading overlay is kept in a field so that each async branch can end it.
			loading = NowLoading.show((GameObject)Resources.Load("NowLoading"));
			MMONetwork.ReqLeaveRoom(() => {
				loading.end();
				OnBack();
			});
		}else{ // join
			loading = NowLoading.show((GameObject)Resources.Load("NowLoading"));
			// if this room exist
			checkRoomExist(() => {
				// Joining a started room asks for its time limit and enters play at once; joining
				// an unstarted room only refreshes this page.
				if(room.isGameStarted){
					MMONetwork.ReqJoinRoom(room.id, (bool isSucceed) => {
						if(isSucceed)
							MMONetwork.ReqTimeLimit(room.id, (string id, int time) => {
								loading.end();
								OutdoorGameManager.instance.OnGameStart(time);
							});
						else {
							loading.end();
							SimpleDialog.showDialog (SimpleDialog.DialogType.Inform, LanguageManager.getString(61), null, null);
						}
					});
				}else
					MMONetwork.ReqJoinRoom(room.id, (bool isSucceed) => {
						loading.end();
						if(isSucceed){ // refresh this detail page.
							// Take the room MMONetwork now holds, so the redraw sees matching ids
							// and shows the cancel state.
							room = MMONetwork.Room;
							UpdateInformation();
						} else {
							SimpleDialog.showDialog (SimpleDialog.DialogType.Inform, LanguageManager.getString(61), null, null);
						}
					});
				
			}, () => {
				loading.end();
			});
		}
	}
	
	public void OnStart(){
		// The start request is sent only after the player confirms the question dialog.
		SimpleDialog.showDialog(SimpleDialog.DialogType.Question, LanguageManager.getString(306), () => {
			loading = NowLoading.show((GameObject)Resources.Load("NowLoading"));
			MMONetwork.SendStartGame(() => {
				loading.end();
			});
		}, null);
	}
}
