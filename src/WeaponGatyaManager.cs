/*
 * Runs the weapon gacha inside the street scene on top of GatyaManager. StreetManager instantiates
 * it and calls SetCameraManager at once, which initScene and a purchase rely on. A purchase checks
 * coins and draws a weighted random item with allRandom, rerolling owned characters and VMGs. It
 * then either grants blades locally or asks the server to activate the item, and only after
 * success takes the fee and starts the gacha animation. onClickExit restores the street when no
 * draw is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class WeaponGatyaManager : GatyaManager {
	const int BLADE_AMOUNT = 20;

	GatyaCameraManager cameraManager;
	
	internal VMGParams gettingVMG;
	internal BladeParams gettingBlade;
	internal CharacterParams gettingChara;
	/// <summary>
	/// Kind of the last draw: 0 character, 1 VMG, 2 blade; set by allRandom.
	/// </summary>
	int gettingType;
	internal static int FEE = 10000;

	FingerManager fingerManager;
	
	GameObject player;
	GameObject jog;
	GameObject jog_shadow;

	/// <summary>
	/// Blocks a second purchase while one is in progress; cleared on failure and by initScene.
	/// </summary>
	bool isInPurchase;

	public override void Setup(){
		HotelManager.isSkillMax = false;
		print ("setup");
		statusBar.GetComponent<StatusBar> ().ChangeStatus (StatusBar.STATUS_COIN);
		questionBtn.show ("exp_gacha_nandemo", questionBtn.SHOW_POSITION_RIGHT_TOP, null, null);

		statusBar.SetActive (false);
		SimpleTimer.setTimer (1f, delegate (){
			statusBar.SetActive (true);
			statusBar.GetComponent<StatusBar> ().showAtLeftBottom (0f);
		});

		wallPopupManager.setPositionOffset(-0.35f,-0.12f);

		jog = GameObject.Find ("jog");
		jog_shadow = GameObject.Find ("jog_shadow");
		jog.SetActive (false);
		jog_shadow.SetActive (false);

		fingerManager = GameObject.Find ("FingerManager").GetComponent<FingerManager> ();
		fingerManager.enabled = false;

		player = GameObject.Find ("player");
		player.SetActive (false);

		PlayerMarker.isDisabled = true;
		HomeButton.instance.Hide ();
		AchievementButton.instance.Hide ();

		Player.findObject (tray.transform, "title").GetComponent<UILabel> ().text = LanguageManager.getString(204);
		Player.findObject (tray.transform, "exp").GetComponent<UILabel> ().text = LanguageManager.getString(205);
		init ("Street");

		GatyaCameraManager.BackGround.SetActive (false);
	}
	public override void initScene(){
		base.initScene ();
		isInPurchase = false;
		cameraManager.initCamera ();
		initUI ();

		Player.findObject (tray.transform, "title").GetComponent<UILabel> ().text = LanguageManager.getString(204);
		Player.findObject (tray.transform, "exp").GetComponent<UILabel> ().text = LanguageManager.getString(205);

		statusBar.GetComponent<StatusBar> ().ChangeStatus (StatusBar.STATUS_COIN);

		statusBar.SetActive (false);
		SimpleTimer.setTimer (1f, delegate (){
			statusBar.SetActive (true);
			statusBar.GetComponent<StatusBar> ().showAtLeftBottom (0f);
		});
	}

	protected override void onClickExit(){
		// Outside a running draw, exit returns to the street: it calls StreetManager.onEndGatya,
		// swaps the camera scripts back, re-shows what Setup hid and destroys the gacha UI
		// objects; during a draw the base class handles it.
		if (!startingGatya) {
			StreetManager.manager.onEndGatya ();
			questionBtn.show ("exp_street", questionBtn.SHOW_POSITION_RIGHT_MIDDLE, null, null);
			Camera.main.GetComponent<CameraWork> ().enabled = true;
			Camera.main.GetComponent<GatyaCameraManager> ().enabled = false;
			player.SetActive (true);
			jog.SetActive (true);
			jog_shadow.SetActive (true);
			fingerManager.enabled = true;

			PlayerMarker.isDisabled = false;
			HomeButton.instance.Show ();
			AchievementButton.instance.Show ();

			Destroy (statusBar.gameObject);
			Destroy (upperManager.gameObject);
			Destroy (statusAnalyzerManager.gameObject);
			Destroy (exit.gameObject);
			Destroy (wallPopupManager.gameObject);
			Destroy (tray.gameObject);

			return;
		}
		base.onClickExit ();
	}

	public void SetCameraManager(GatyaCameraManager manager){
		cameraManager = manager;
		// Links both ways so the camera manager can call back into this object.
		setGatyaMovieManager (cameraManager);
		cameraManager.SetManager (this);
	}

	public override void lastCameraTake ()
	{
		statusAnalyzerManager.selectType (StatusAnalyzerManager.WEAPON);
		base.lastCameraTake ();
	}

	protected override void onClickPurchase(){

		if (isInPurchase) {
			return;
		}
		isInPurchase = true;

		base.onClickPurchase ();
		Server.Player player = Server.Player.myPlayer ();
		
		int coins = GuildAccount.Me.coins;
		if (coins < FEE) {
			isInPurchase = false;
			SimpleDialog.showDialog (informDialogPrehab, LanguageManager.getString(206), null, null);
			return;
		}

		
		// Draws until a character or VMG is one the player does not own yet, meaning its entry in
		// player.json is 0; blades are accepted at once, since they are added as a count.
		while (true) {
			gettingContent = allRandom ();
			if (gettingType == 0) {
				//キャラ
				if (player.json.characters [gettingContent.id] == 0) {
					break;
				}
			} else if (gettingType == 1) {
				//変わり種
				if (player.json.vmgs [gettingContent.id] == 0) {
					break;
				}
			} else if (gettingType == 2) {
				//ブレード
				break;
			}else{ 
				throw new UnityException ();
			}
		}
		
		
		string req = null;
		if (gettingType == 0) {
			// Characters and VMGs are activated on the server with cost=0; the coin fee is
			// deducted locally in onPurchaseDone.
			req = "activateChara,id=" + Server.Player.myPlayer ().playerid + ",charaid=" + gettingContent.id + ",cost=0";
		} else if (gettingType == 1) {
			req = "activateWeapon,id=" + Server.Player.myPlayer ().playerid + ",weaponid=" + gettingContent.id + ",cost=0";
		}else if (gettingType == 2){
			// Blades skip the server request: 20 are added to the stored count, the fee is taken
			// and the player saved before the animation.
			player.blades [gettingContent.id] += BLADE_AMOUNT;
			GuildAccount.DecreaseCoins (FEE);
			player.saveAsMe ();

			cameraManager.changeCamera (1);
			goGatcha ();
			return;
		}
		
		new Server.Request<Server.Player.PlayerJSON> ().SendreqAsync (req, new Server.OnGetInfo (onPurchaseDone));
	}

	void onPurchaseDone(object obj){
		Server.Player.PlayerJSON response = (Server.Player.PlayerJSON)obj;
		// A null response means the request failed; no coins are taken and another purchase may be
		// tried.
		if (response == null) {
			isInPurchase = false;
			SimpleDialog.showDialog (informDialogPrehab, LanguageManager.getString(175), null, null);
			return;
		}
		Server.Player player = Server.Player.myPlayer ();
		
		cameraManager.changeCamera (1);
		
		player.json = response;
		GuildAccount.DecreaseCoins (FEE);
		player.saveAsMe ();
		goGatcha ();
	}
	
	
	
	BasicParameter allRandom(){
		
		gettingChara = null;
		gettingVMG = null;
		gettingBlade = null;
		
		float total = 0.0f; //全体の重みを足す為の変数
		ArrayList all = new ArrayList();//全体の重みの比較に用いるリスト
		
		ArrayList vmgList = VMGParams.allData ();
		ArrayList bladeList = BladeParams.allData ();
		ArrayList charaList = CharacterParams.allData ();
		
		//すべての重みを取得
		total += new VMGParams ().rareTotal;
		total += new BladeParams ().rareTotal;
		total += new CharacterParams ().rareTotal;

		//通常ではとれないキャラ
		for (int i = 3; i < CharacterParams.allData().Count; i++) {
			total -= ((CharacterParams)CharacterParams.allData () [i]).rare;
		}
		charaList.RemoveRange (3, CharacterParams.allData().Count - 3);

		all.AddRange (vmgList);
		all.AddRange (bladeList);
		all.AddRange (charaList);
		
		print ("content count : " + all.Count);
		
		for (int j = 0; j < 100; j++) {
			
			// Weighted pick: with weights 2, 3 and 5 and a total of 10, a roll of 4 becomes 2
			// after the first item and -1 after the second, so the second is chosen.
			float now = Random.value * total; //0～1に total をかけて 0 ～ total の範囲にしている。
			
			for (int i = 0; i < all.Count; i++) {
				
				now -= ((BasicParameter)all [i]).rare;
				if (now <= 0) {
					
					//VMGの場合
					if (all [i].GetType ().Name.Equals ("VMGParams")) {
						gettingVMG = (VMGParams)all [i];
						cameraManager.VMGPrehab = (GameObject)Resources.Load (gettingVMG.prehabName ());
						gettingType = 1;
					
					//ブレードの場合
					} else if (all [i].GetType ().Name.Equals ("BladeParams")) {
						gettingBlade = (BladeParams)all [i];
						cameraManager.bladePrehab = (GameObject)Resources.Load (gettingBlade.prehabName ());
						gettingType = 2;
					} else if (all [i].GetType ().Name.Equals ("CharacterParams")) {
						gettingChara = (CharacterParams)all [i];
						cameraManager.CharaPrehab = (GameObject)Resources.Load (gettingChara.prehabName ());
						gettingType = 0;
					} else {
						throw new UnityException();
					}
					
					print ("gettingContent : " + ((BasicParameter)all [i]).name + "<" + all [i].GetType ().Name + ">");
					return (BasicParameter)all [i];
				}
				
			}
		}
		// Reached only after 100 rolls that ran past the end of the list without reaching zero.
		print ("gettingContent is Null.");
		return null;
	}


	protected override void onClickTap(){
		base.onClickTap ();
		// The blackout is lifted 1.3 seconds after the tap, and the camera manager gets the drawn
		// item's star value.
		SimpleTimer.setTimer (1.3f, goMovieCamera);
		cameraManager.setStar (gettingContent.star);
	}

	public void goMovieCamera(){
		ScreenUtil.dismissBlackOut (1.0f, 0.0f);
	}

	protected override bool isLevelZero(){
		return true;
	}
}
