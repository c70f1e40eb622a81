/*
 * Runs the street scene: it places the player's character, slides a board bar in when the player
 * reaches a door and out when they leave. On a click it routes by door name to the mission window,
 * the in-place weapon gacha, or a blackout followed by a scene load. Other scripts reach it
 * through the static manager, calling OnDoor and OnDoorExit on contact, onEndGatya when the gacha
 * closes and onDismissedWindow when the mission window closes. Each of those pairs hides and then
 * restores the same overlays: settings button, banner ad, stamina bar and, for missions, the home
 * and achievement buttons.
 */
using UnityEngine;

public class StreetManager : MonoBehaviour {
	public GameObject MissionSelectPrehab;
	public GameObject gatyaManagerPrehab;
	public GameObject staminaBarPrehab;
	public GameObject PurchasePrehab;
	public static StreetManager manager;

	public static bool isStreetMode;

	PlayerParameters param;
	GameObject player;

	public GameObject bar;
	
	bool trayOpen;
	bool newTrayOpen;
	
	/// <summary>
	/// Counts bar slides; each slide captures its value so its delayed timer only acts if no newer
	/// slide has started since.
	/// </summary>
	int transitionNum;

	public string selectedName;

	bool isInGatya;

	GameObject mainCamera;
	WeaponGatyaManager weaponGatyaManager;
	GatyaCameraManager gatyaCameraManager;

	public StaminaBar staminaBar;

	public GameObject black;

	UILabel bar_label;

	void Awake(){
		ThreadUtil.Initialize();
	}

	void Start () {
		NotificationManager.Initialize ();  

		OnlineManager.isMMOMode = false;
		PlayerMarker.isLocked = false;
		int i = 0;
		mainCamera = GameObject.Find ("Main Camera");

		FingerManager.isAnchorEnabled = false;
		StatusManager.ReturnScene = "Street";
		isStreetMode = true;

		param = PlayerParameters.myParam ();
		var chara = param.character;
		var pos = GameObject.Find ("pos_Chara").transform;
		// The character prefab is spawned at the pos_Chara marker and takes over its parent, and
		// the marker is then removed.
		var obj_chara = (GameObject)Instantiate (Resources.Load (chara.prehabName ()), pos.position, pos.transform.rotation);
		obj_chara.transform.parent = pos.parent;
		Destroy (pos.gameObject);

		obj_chara.name = "player";
		Destroy (obj_chara.GetComponent<PlayerSync> ());
		Destroy (obj_chara.GetComponent<PhotonView> ());


		manager = this;
		
		ScreenUtil.sizeAdjust (GameObject.Find ("bar"));
		bar = GameObject.Find ("bar");
		bar_label = GameObject.Find ("bar_label").GetComponent<UILabel>();
		
		trayOpen = false;
		newTrayOpen = false;
		
		
		// The bar starts hidden and is activated by the first OnDoor.
		bar.SetActive (false);

		isInGatya = false;

		imobManager.showBannerAd();
		staminaBar = StaminaBar.show (staminaBarPrehab, true);

		questionBtn.show ("exp_street", questionBtn.SHOW_POSITION_RIGHT_MIDDLE, null, null);

		SimpleTimer.setTimer (3.0f, () => imobManager.showInterstitialAd ());
	}

	public void startGatya(){
		staminaBar.dismiss ();
		SettingManager.manager.Hide ();
		imobManager.setVisibleBannerAd (false);
		isInGatya = true;
		// If the board bar is out, it slides back off screen over 0.7 seconds before the gacha
		// begins.
		if (trayOpen) {
			trayOpen = false;
			float t = 0.7f;
			ScreenUtil.moveUI (bar, new Vector2 (0.5f, 0f), t, ScreenUtil.CURVEMODE_EASEIN, true, 0f, false, true);
		}
		// The equip door's colliders and renderer are turned off during the gacha, and the street
		// camera script hands control to GatyaCameraManager; onEndGatya re-enables the same
		// components.
		GameObject.Find ("Cube_g").GetComponent<BoxCollider> ().enabled = false;
		GameObject.Find ("Door_Equip").GetComponent<CapsuleCollider> ().enabled = false;
		GameObject.Find ("Door_Equip").GetComponent<MeshRenderer> ().enabled = false;
		Camera.main.GetComponent<CameraWork> ().enabled = false;
		gatyaCameraManager = mainCamera.GetComponent<GatyaCameraManager>();
		gatyaCameraManager.enabled = true;

		// The new WeaponGatyaManager gets the camera manager right away, since it drives the
		// camera through it.
		weaponGatyaManager = ((GameObject)Instantiate (gatyaManagerPrehab)).GetComponent<WeaponGatyaManager>();
		weaponGatyaManager.SetCameraManager (gatyaCameraManager);
	}

	public void onEndGatya(){
		SettingManager.manager.Appear ();
		print ("on end");
		imobManager.setVisibleBannerAd (true);
		staminaBar.show (true);
		GameObject.Find ("Cube_g").GetComponent<BoxCollider> ().enabled = true;
		GameObject.Find ("Door_Equip").GetComponent<CapsuleCollider> ().enabled = true;
		GameObject.Find ("Door_Equip").GetComponent<MeshRenderer> ().enabled = true;
		gatyaCameraManager.enabled = false;
		isInGatya = false;
	}

	//クリックされたとき
	public void onEnter(){
		// Mission is tested before Equip, and names matching neither go through a one-second
		// blackout that ends in blackOut.
		if(selectedName.Contains("Mission")){
			showWindow ();
			return;
		}
		if(selectedName.Contains("Equip")){			
			startGatya ();
			return;
		}
		ScreenUtil.blackOut (black, 1.0f, 0.0f, new ScreenUtil.onBlackoutFinished (blackOut), 100);
	}
	
	//扉にあたった時の処理
	public void OnDoor(GameObject door){
		print("OnDoor");
		newTrayOpen = true;

		selectedName = door.name;
		
		transitionNum++;
		int nowTranNum =  transitionNum;
		
		bar.GetComponent<UISprite> ().enabled = true;
		bar.GetComponent<UISprite> ().alpha = 1f;
		bar.GetComponent<UIButton> ().defaultColor = Color.white;

		// Each door type picks a board sprite; the _JA sprites carry their own text so the label
		// is cleared, while other languages show a localized string. The checks are independent,
		// so a name matching several takes the last matching block.
		if (selectedName.Contains ("VMGShop")) {
			print ("VMG");
			if(LanguageManager.nowLanguage == LanguageManager.LANG_JA){
				
				bar.GetComponent<UIButton> ().normalSprite = "city_board_VMGSHOP_JA";
				bar_label.text = string.Empty;
			}
			else{
				bar.GetComponent<UIButton> ().normalSprite = "city_board_VMGSHOP";
				bar_label.text = LanguageManager.getString(220);//VMG Shop
			}
		}

		if (selectedName.Contains ("Hotel")) {
			print ("HOTEL");
			if(LanguageManager.nowLanguage == LanguageManager.LANG_JA){
				
				bar.GetComponent<UIButton> ().normalSprite = "city_board_KYARAGATYA_JA";
				bar_label.text = string.Empty;
			}
			else{
				bar.GetComponent<UIButton> ().normalSprite = "city_board_KYARAGATYA";
				bar_label.text = LanguageManager.getString(221);
			}
		}

		if (selectedName.Contains ("Equip")) {
			print ("EQUIP");
			if(LanguageManager.nowLanguage == LanguageManager.LANG_JA){
				
				bar.GetComponent<UIButton> ().normalSprite = "city_board_SOUBIGATYA_JA";
				bar_label.text = string.Empty;
			}
			else{
				bar.GetComponent<UIButton> ().normalSprite = "city_board_SOUBIGATYA";
				bar_label.text = LanguageManager.getString(222);
			}
		}

		if (selectedName.Contains ("Mission")) {
			print ("MISSION");
			if(LanguageManager.nowLanguage == LanguageManager.LANG_JA){
				
				bar.GetComponent<UIButton> ().normalSprite = "city_board_MISSION_JA";
				bar_label.text = string.Empty;
			}
			else{
				bar.GetComponent<UIButton> ().normalSprite = "city_board_MISSION";
				bar_label.text = LanguageManager.getString(223);
			}
		}

		if (selectedName.Contains ("BladeShop")) {
			print ("BLADE");
			if(LanguageManager.nowLanguage == LanguageManager.LANG_JA){
				
				bar.GetComponent<UIButton> ().normalSprite = "city_board_BLADESHOP_JA";
				bar_label.text = string.Empty;
			}
			else{
				bar.GetComponent<UIButton> ().normalSprite = "city_board_BLADESHOP";
				bar_label.text = LanguageManager.getString(224);
			}
		}

		trayOpen = true;
		float time = 0.6f;
		// Slides the bar in over 0.6 seconds; the timer below waits the same duration.
		ScreenUtil.moveUI (bar, new Vector2(-0.5f , 0f), time, ScreenUtil.CURVEMODE_EASEOUT,false, 0f, true, true);

		//出し終わってからボードの内容を変える
		SimpleTimer.setTimer (time, delegate (){
			// Skipped if another slide began meanwhile: entering (count 1) and then leaving within
			// 0.6 seconds (count 2) means this callback sees 2 and leaves the anchors alone.
			if(transitionNum == nowTranNum){
				bar.GetComponent<UIAnchor> ().relativeOffset = new Vector2(0.01f,0.74f);
				bar_label.GetComponent<UIAnchor> ().relativeOffset = new Vector2(0.37f , 0.13f);
			}
		});

		bar.SetActive (true);
	}
	
	//扉から離れたときの処理
	public void OnDoorExit(GameObject door){
		print("ExitDoor");
		newTrayOpen = false;

		dismissBoardBar ();
	}

	/// <summary>
	/// Shared by OnDoorExit and showWindow; bumping the counter cancels any pending slide-in
	/// callback.
	/// </summary>
	void dismissBoardBar(){
		transitionNum++;
		int nowTranNum = transitionNum;
		trayOpen = false;
		float time = 0.6f;
		ScreenUtil.moveUI (bar, new Vector2(0.5f , 0f), time, ScreenUtil.CURVEMODE_EASEIN, true, 0f, false, true);

		SimpleTimer.setTimer (time, delegate (){
			if(transitionNum == nowTranNum){
				bar.GetComponent<UIAnchor> ().relativeOffset = new Vector2(0.01f,0.74f);
				bar_label.GetComponent<UIAnchor> ().relativeOffset = new Vector2(0.37f , 0.13f);
			}
		});
	}

	/// <summary>
	/// Called when the blackout from onEnter finishes; each shop or hotel scene is told to return
	/// to Street before loading.
	/// </summary>
	public void blackOut(){
		imobManager.setVisibleBannerAd (false);
		if (selectedName.Contains ("VMGShop")) {
			ShopManager.shopMode = ShopManager.SHOP_MODE_VMG;
			ShopManager.ReturnScene = "Street";
			Application.LoadLevel ("Shop");
		}
		if (selectedName.Contains ("BladeShop")) {
			ShopManager.shopMode = ShopManager.SHOP_MODE_BLADE;
			ShopManager.ReturnScene = "Street";
			Application.LoadLevel ("Shop");
		}
		if (selectedName.Contains ("Hotel")) {
			GatyaManager.returnScene = "Street";
			Application.LoadLevel ("Hotel");
		}
	}

	/// <summary>
	/// Hides the street overlays and the board bar, then parents the mission selection window under
	/// UI Root; onDismissedWindow undoes the overlay hiding.
	/// </summary>
	void showWindow(){
		SettingManager.manager.Hide ();
		MSManager.CALLFROMLOBBY = false;
		imobManager.setVisibleBannerAd (false);
		dismissBoardBar ();
		staminaBar.dismiss();
		HomeButton.instance.Hide();
		AchievementButton.instance.Hide ();
		var obj = (GameObject)Instantiate (MissionSelectPrehab);
		obj.transform.parent = GameObject.Find ("UI Root").transform;
	}
	
	public void onDismissedWindow(){
		SettingManager.manager.Appear ();
		imobManager.setVisibleBannerAd (true);
		staminaBar.show (true);
		HomeButton.instance.Show ();
		AchievementButton.instance.Show ();
	}


}
