/*
 * Drives the money display on the status bar prefab. Coin mode shows GuildAccount coins in
 * COLOR_COIN; gold mode shows the player's gold in COLOR_GOLD and fades in a gold popup after one
 * second. init wires the status button to this object and finds the popups, and it runs from
 * whichever comes first, Start or Refresh, so ChangeStatus can safely run before Start.
 */
using UnityEngine;

public class StatusBar : MonoBehaviour {

	public static int STATUS_COIN=0; 
	public static int STATUS_GOLD=1; 
	public static Color COLOR_COIN=new Color(255,255,255); 
	public static Color COLOR_GOLD=new Color(255,255,0); 
	
	public GameObject MoneyLabel;
	
	public int status_now = STATUS_COIN;
	
	/* for purchase */
	public GameObject purchasePrehab;
	
	
	private Vector2 originPos;

	private GameObject gold_popup;
	private GameObject popup=null;

	public static string reterunScene=null;

	/// <summary>
	/// Makes init run only once, whichever of Start or Refresh calls it first.
	/// </summary>
	bool isInitialized = false;

	private void init(){
		isInitialized = true;
		
		Player.findObject(this .transform,"status_btn").GetComponent<UIButtonMessage>().target=this.gameObject;
		
		// The rename is what lets GameObject.Find("StatusPrehab") reach this component.
		this.name="StatusPrehab";
		popup = Player.findObject(this .transform,"popup");
		gold_popup = Player.findObject(this .transform,"gold_popup");
	}

	
	// Use this for initialization
	void Start () {

		if(!isInitialized){ init(); }
		
		SimpleTimer.setTimer(0.01f,()=>{
			Refresh();
		});
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	public void ChangeStatus(int status){
		status_now=status;
		
		Refresh();
		
	}
	
	public void OnClickPurchase(){
		PurchaseWindow.Show(purchasePrehab);
	}

	public  void Refresh(){
		Debug.Log("REFLESH!");

		if(!isInitialized){ init(); }

		if(status_now==STATUS_COIN)
		{
			
			MoneyLabel.GetComponent<UILabel>().color=COLOR_COIN;
			MoneyLabel.GetComponent<UILabel>().text=""+GuildAccount.Me.coins;
			gold_popup.SetActive(false);
		}
		else{

			MoneyLabel.GetComponent<UILabel>().color=COLOR_GOLD;
			MoneyLabel.GetComponent<UILabel>().text=""+Server.Player.myPlayer().json.gold;
			gold_popup.SetActive(false);
			popup.SetActive(false);
			// The popup is hidden first and shown one second later, so each Refresh in gold mode
			// restarts its fade.
			SimpleTimer.setTimer(1,()=>{
				gold_popup.SetActive(true);
				ScreenUtil.fadeUI(gold_popup,1.0f,0,0,1,true);
				});
		}
	}

	public void DismissGoldPopup(){
		ScreenUtil.fadeUI(gold_popup,1.0f,0,1,0,true);
		SimpleTimer.setTimer(1,()=>{
			gold_popup.SetActive(false);
				});
	}

	private void onClickStatus()
	{
		// Passes on the scene that the Status screen should return to.
		StatusManager.ReturnScene=reterunScene;
		Application.LoadLevel("Status");
	}
	
	public void showAtLeftBottom(float delay)
	{
		
	}

	public void HideAndDestroy()
	{
		// Slides the bar off the left edge for one second, then destroys it when the slide ends.
		ScreenUtil.moveUI(this.gameObject,new Vector2(-1f,0),1.0f,ScreenUtil.CURVEMODE_EASEIN,true,0,false,true);
		
		SimpleTimer.setTimer(1,destroy);
	}
	
	
	private void destroy(){
		
		try{ Destroy(this.gameObject); }catch{Debug.LogWarning("[StatusBar] harmless exception");}
	}

}
