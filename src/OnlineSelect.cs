/*
 * The online/offline choice window shown by MSManager.showOnlineSelect. init must receive the
 * manager. It keeps the "Two" layout when both modes are enabled and the "One" layout with a
 * single Solo button otherwise. Each button sets Mission.isOnlineMode and then asks MSManager for
 * the detail window. Start registers the instance as nowOS so MSManager can slide it back in
 * later.
 */
using UnityEngine;

public class OnlineSelect : MonoBehaviour {

	private MSManager manager;
	public GameObject informPrehab;
	
	public static OnlineSelect nowOS;
	
	private bool isInTransition;
	// Use this for initialization
	void Start () {
		isInTransition = false;
		nowOS = this;
	}
	
	public void init(MSManager manager){
		this.manager = manager;
		Mission.MissionData mData = Mission.selectedData;
		
		EventDelegate.Add(Player.findObject(gameObject.transform,"close").GetComponent<UIButton>().onClick,back);
		
		Player.findObject(transform,"Label").GetComponent<UILabel>().text = LanguageManager.getString(234);
		
		if(mData.isOnlineEnabled && mData.isOfflineEnabled){
			Destroy(Player.findObject(gameObject.transform,"One"));
			Set(Player.findObject(gameObject.transform,"Online"),true,mData.Stamina);
			Set(Player.findObject(gameObject.transform,"Offline"),false,0);
			// In the lobby the offline button is shown but dimmed and disabled.
			if(MSManager.CALLFROMLOBBY){
				GameObject offline = Player.findObject(gameObject.transform,"Offline");
				offline.GetComponent<UIWidget>().alpha = 0.5f;
				offline.GetComponent<UIButton>().enabled = false;
			}
		}else{
			Destroy(Player.findObject(gameObject.transform,"Two"));
			Set(Player.findObject(gameObject.transform,"Solo"),mData.isOnlineEnabled,mData.Stamina);
			// The single button's sprite marks whether it is the online or the offline choice.
			Player.findObject(gameObject.transform,"Solo").GetComponent<UISprite>().spriteName = mData.isOnlineEnabled?"shop_max":"button";
			Player.findObject(gameObject.transform,"Solo").GetComponent<UIButton>().normalSprite = mData.isOnlineEnabled?"shop_max":"button";
		}	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Fills a button's labels and wires it to the online or offline handler. Offline buttons
	/// always show a stamina of 0.
	/// </summary>
	private void Set(GameObject choise,bool isOnline,int stamina){
		Player.findObject(choise.transform,"name").GetComponent<UILabel>().text = (isOnline)?LanguageManager.getString(42):LanguageManager.getString(43);
		Player.findObject(choise.transform,"stamina").GetComponent<UILabel>().text = LanguageManager.getString(39) + " : "+ stamina;
		if(isOnline){
			EventDelegate.Add(choise.GetComponent<UIButton>().onClick,onlineSelect);
		}else{
			EventDelegate.Add(choise.GetComponent<UIButton>().onClick,offlineSelect);
		}
	}

	private void back(){
		if(isInTransition)return;
		isInTransition = true;
		// The lock is never lifted here, since the window is destroyed after backFromOnline's
		// timer.
		ScreenUtil.moveUI(gameObject,new Vector2(1f,0),1f,ScreenUtil.CURVEMODE_EASEIN,false,0,false,true);
		manager.backFromOnline();
	}
	
	private void onlineSelect(){
		if(isInTransition)return;
		isInTransition = true;
		// The lock lifts after 1.5 s, so a choice refused for low stamina can be tried again.
		SimpleTimer.setTimer(1.5f,delegate{isInTransition = false;});
		Server.Player my = Server.Player.myPlayer();

		if(Mission.selectedData.Stamina > 0){
			// Uses the player's locally known stamina: a cost of 5 with 3 stamina shows a notice.
			// MSManager.StaminaCheck asks the server again before the game starts.
			if(my.getNowStamina() < Mission.selectedData.Stamina){
				//infomation
				SimpleDialog.showDialog(informPrehab,LanguageManager.getString(44),null,null);
			}else{
				onlineSelectComfirmed();
			}
		}else{
			onlineSelectComfirmed();
		}
	}

	private void onlineSelectComfirmed(){
			Mission.isOnlineMode = true;
			MSManager.manager.showDetail();
	}

	private void offlineSelect(){
		Mission.isOnlineMode = false;
		MSManager.manager.showDetail();
	}
}
