/*
 * Runs the outdoor room menu as a single instance: Show builds it from the Outdoor/OutdoorMenu
 * prefab and Dismiss tears it down. It switches among three panels: top, a room list for the
 * selected mode; detail, run by OutdoorDetail; and create, run by OutdoorCreate. A single paging
 * cursor, now, serves both the room list and the detail member list. Mode buttons refuse to switch
 * while the player is in a room; otherwise they set type and reload the list from the server.
 */
using UnityEngine;
using System;
using System.Linq;


public class OutdoorMenu : MonoBehaviour
{

	/// <summary>
	/// Non-null while a menu exists, so a second Show does nothing.
	/// </summary>
	public static OutdoorMenu instance;
	/// <summary>
	/// The last room list from the server, unfiltered; ShowList filters it by type.
	/// </summary>
	public static ListX<MMORoom> list;
	/// <summary>
	/// Index of the first visible row; it moves by item_num and is clamped at 0 when a page is
	/// drawn.
	/// </summary>
	private int now = 0;
	private string type;
	private Action callback;
	
	private int item_num = 5;
	private float item_offset = 0.14f;

	// Use this for initialization
	private void Start () {
		transform.FindChild("guild").gameObject.SetActive(true);
		transform.FindChild("free").gameObject.SetActive(true);
		transform.FindChild("taiman").gameObject.SetActive(true);
		transform.FindChild("chat").gameObject.SetActive(false);
		ScreenUtil.shakeUI(gameObject, 0.5f, 0, 1, 1, false);
		// The menu opens on TAIMAN rooms; a player already in a room goes straight to that room's
		// detail.
		type = "TAIMAN";
		// Detail's back path returns to ShowTop, and its member paging reuses this menu's arrow
		// logic.
		transform.FindChild("detail").gameObject.GetComponent<OutdoorDetail>().callback = ShowTop;
		transform.FindChild("detail").gameObject.GetComponent<OutdoorDetail>().updateButton = updateButton;
		if(MMONetwork.Room == null){
			ShowTop();
		} else {
			ShowDetail(MMONetwork.Room);
		}
	}

	private void Update () {
	
	}

	public static void Show(Action onClosed){
		if(instance != null){
			return;
		}
		instance = ((GameObject)Instantiate(((GameObject)Resources.Load("Outdoor/OutdoorMenu")))).GetComponent<OutdoorMenu>();
		instance.callback = onClosed;
	}

	/// <summary>
	/// Runs the close callback unless told not to. instance is cleared before the 0.7 s exit
	/// animation so a new Show can start at once, and the old object is destroyed once the
	/// animation ends.
	/// </summary>
	public static void Dismiss(bool DoNotCallback = false){
		if(instance == null){
			return;
		}
		if(!DoNotCallback)
			instance.callback();
		OutdoorMenu temp_instance = instance;
		instance = null;
		temp_instance.transform.FindChild("detail").gameObject.GetComponent<OutdoorDetail>().Dismiss();
		ScreenUtil.shakeUI(temp_instance.gameObject, 0.7f, 1, 0, 1, false);
		SimpleTimer.setTimer(0.7f, () => {
			Destroy(temp_instance.gameObject);
		});
	}
	
	public void OnAdd(){
		ShowCreate();
	}
	
	public void OnUp(){
		// Whichever panel is visible redraws the new page.
		now -= item_num;
		if(transform.FindChild("top").gameObject.activeInHierarchy){
			ShowList();
		}else{
			transform.FindChild("detail").gameObject.GetComponent<OutdoorDetail>().ShowList(now);
		}
	}
	
	public void OnDown(){
		now += item_num;
		if(transform.FindChild("top").gameObject.activeInHierarchy){
			ShowList();
		}else{
			transform.FindChild("detail").gameObject.GetComponent<OutdoorDetail>().ShowList(now);
		}
	}
	
	public void OnSelect(MMORoom room){
		ShowDetail(room);
	}
	
	public void OnClose(){
		// Dismiss(false) me
		Dismiss(false);
	}

	/// <summary>
	/// Each mode button clears the rows first; while the player is in a room it only shows an
	/// informational dialog and keeps the current mode.
	/// </summary>
	public void OnGuild(){
		ClearAllRoomList();
		if(MMONetwork.Room != null){
			// show dialog
			SimpleDialog.showDialog (SimpleDialog.DialogType.Inform, LanguageManager.getString(318), null, null);
		} else {
			type = "GUILD";
			ShowTop();
		}
	}
	
	public void OnFree(){
		ClearAllRoomList();
		if(MMONetwork.Room != null){
			// show dialog
			SimpleDialog.showDialog (SimpleDialog.DialogType.Inform, LanguageManager.getString(318), null, null);
		} else {
			// The free button lists rooms whose mode is BATTLE.
			type = "BATTLE";
			ShowTop();
		}
	}
	
	public void OnTaiman(){
		ClearAllRoomList();
		if(MMONetwork.Room != null){
			// show dialog
			SimpleDialog.showDialog (SimpleDialog.DialogType.Inform, LanguageManager.getString(318), null, null);
		} else {
			type = "TAIMAN";
			ShowTop();
		}
	}

	public void Reflesh(){
		// Each reload starts again at the first page.
		MMONetwork.ReqRoomList((ListX<MMORoom> r) => {
			list = r;
			now = 0;
			ShowList();
		});
	}

	/// <summary>
	/// GUILD and any other type fall through to the third title. The add button appears only when
	/// the player is in no room.
	/// </summary>
	public void ShowTop(){
		if(type == "BATTLE"){
			transform.FindChild("top").FindChild("title").GetComponent<UILabel>().text = LanguageManager.getString(356);
		} else if(type == "TAIMAN"){
			transform.FindChild("top").FindChild("title").GetComponent<UILabel>().text = LanguageManager.getString(394);
		} else {
			transform.FindChild("top").FindChild("title").GetComponent<UILabel>().text = LanguageManager.getString(300);
		}
		
		transform.FindChild("top").gameObject.SetActive(true);
		transform.FindChild("detail").gameObject.SetActive(false);
		transform.FindChild("create").gameObject.SetActive(false);
		transform.FindChild("top").FindChild("add").gameObject.SetActive(MMONetwork.Room == null);
		Reflesh();
	}
	/// <summary>
	/// Resets paging and hands the room to OutdoorDetail, which takes over room status changes
	/// while it is shown.
	/// </summary>
	public void ShowDetail(MMORoom room){
		now = 0;
		transform.FindChild("top").gameObject.SetActive(false);
		transform.FindChild("detail").gameObject.SetActive(true);
		transform.FindChild("create").gameObject.SetActive(false);
		transform.FindChild("detail").gameObject.GetComponent<OutdoorDetail>().Show(room);
		ClearAllRoomList();
	}
	public void ShowCreate(){
		transform.FindChild("top").gameObject.SetActive(false);
		transform.FindChild("detail").gameObject.SetActive(false);
		transform.FindChild("create").gameObject.SetActive(true);
		// The first callback returns to the list; the second opens the detail for whatever
		// MMONetwork.Room holds at that moment.
		transform.FindChild("create").gameObject.GetComponent<OutdoorCreate>().Show(new Action(() => {
			ShowTop();
		}), new Action(() => {
			ShowDetail(MMONetwork.Room);
		}), type);
		ClearAllRoomList();
	}
	
	public void ClearAllRoomList(){
		Debug.Log("[OutdoorMenu] ClearAllRoomList");
		// Removes the rows that ShowList made, which are the children named with "item", and hides
		// the empty-list marker.
		transform.FindChild("top").gameObject.Children().Filter(n => n.name.Contains("item")).ForEach(n => {
			Destroy(n);
		});
		transform.FindChild("top").FindChild("none").gameObject.SetActive(false);
	}

	/// <summary>
	/// Draws at most item_num rooms of the current type, starting at now. Example: 12 matching
	/// rooms with now 10 gives rows for rooms 10 and 11.
	/// </summary>
	private void ShowList(){
		now = Mathf.Max(now, 0);
		var raw= transform.FindChild("top").FindChild("raw").gameObject;
		raw.SetActive(true);
		var battleList = list.Filter(r => r.mode == type);
		Debug.Log("list: " + list.Count + " rooms :" + battleList.Count);
		
		ClearAllRoomList();
		
		float y = raw.GetComponent<UIAnchor>().relativeOffset.y;
		for(int i = 0; i < item_num; i++){
			if((i + now) >= battleList.Count)
				break;
			GameObject newitem = (GameObject)Instantiate(raw);
			var room = battleList[i + now];
			newitem.GetComponent<UIAnchor>().relativeOffset = new Vector2(newitem.GetComponent<UIAnchor>().relativeOffset.x, newitem.GetComponent<UIAnchor>().relativeOffset.y - item_offset * i);
			
			newitem.name = "item_"+i;
			newitem.GetComponent<BattleComponent>().data = room;
			newitem.transform.parent = transform.FindChild("top");
			
			
			newitem.transform.FindChild("title").gameObject.GetComponent<UILabel>().text = room.name;
			newitem.transform.FindChild("member").gameObject.GetComponent<UILabel>().text = room.memberNum + "/" + room.maxMemberNum;
			// The time limit is shown in whole minutes: 200 s becomes 3.33 and is shown as 3min.
			newitem.transform.FindChild("mode").gameObject.GetComponent<UILabel>().text = "Rt." + room.averageRating.RoundToInt() + " Lv." + room.averageLevel.RoundToInt() + " " + Mathf.RoundToInt(room.timeLimitSec/60.0f) + "min";
		}
		
		raw.SetActive(false);
		updateButton(battleList.Count);
	}
	
	/// <summary>
	/// isUp means rows lie beyond this page and isDown means an earlier page exists. The up button
	/// is enabled by isDown and the down button by isUp, so up pages backward. A disabled button
	/// fades to half alpha. Example: 12 items at now 5 gives isUp (12 &gt; 10) and isDown (0 &lt;=
	/// 0).
	/// </summary>
	private void updateButton(int listCount){
		bool isUp = listCount > now + item_num;
		bool isDown = 0 <= now - item_num;
		var upbutton = transform.FindChild("up").gameObject;
		var downbutton = transform.FindChild("down").gameObject;
		upbutton.GetComponent<BoxCollider>().enabled = isDown;
		ScreenUtil.fadeUI(upbutton, 0.5f, 0, upbutton.GetComponent<UIWidget>().alpha, isDown ? 1 : 0.5f, true);
		downbutton.GetComponent<BoxCollider>().enabled = isUp;
		ScreenUtil.fadeUI(downbutton, 0.5f, 0, downbutton.GetComponent<UIWidget>().alpha, isUp ? 1 : 0.5f, true);
		
		downbutton.GetComponent<BoxCollider>().enabled = isUp;
		ScreenUtil.fadeUI(downbutton, 0.5f, 0, downbutton.GetComponent<UIWidget>().alpha, isUp ? 1 : 0.5f, true);
		
		// The empty marker follows the count passed in, which on the detail page is the member
		// count.
		transform.FindChild("top").FindChild("none").gameObject.SetActive(listCount == 0);
	}
}
