using UnityEngine;
using System.Collections;

/// <summary>
/// The Hotel scene: the character gacha. A draw from the tray costs FEE coins and picks one of the
/// characters that can be drawn, by their rare weights; activateChara raises its skill level by
/// one (a new character joins at level 1). A character whose skill is already at its highest
/// level is not activated and keeps the coins (isSkillMax). There is no movie: the result follows
/// the blackout of the tap.
/// </summary>
public class HotelManager : GatyaManager {

	internal static int FEE = 10000;
	// Characters from this id on are not drawn here.
	const int DRAWABLE_CHARA_NUM = 3;

	public static bool isSkillMax;

	CharacterParams gettingChara;
	bool isInPurchase;

	void Awake(){
		ThreadUtil.Initialize ();
	}

	public override void Setup(){
		isSkillMax = false;
		statusBar.GetComponent<StatusBar> ().ChangeStatus (StatusBar.STATUS_COIN);
		statusBar.GetComponent<StatusBar> ().showAtLeftBottom (0f);
		questionBtn.show ("exp_hotel", questionBtn.SHOW_POSITION_RIGHT_TOP, null, null);
		init ("Hotel");
	}

	public override void initScene(){
		base.initScene ();
		isInPurchase = false;
		isSkillMax = false;
		initUI ();
		statusBar.GetComponent<StatusBar> ().ChangeStatus (StatusBar.STATUS_COIN);
	}

	protected override void onClickExit(){
		if (!startingGatya) {
			questionBtn.dismiss ();
			Application.LoadLevel (returnScene ?? "Street");
			return;
		}
		base.onClickExit ();
	}

	protected override void onClickPurchase(){
		if (isInPurchase) {
			return;
		}
		isInPurchase = true;

		if (GuildAccount.Me.coins < FEE) {
			isInPurchase = false;
			SimpleDialog.showDialog (informDialogPrehab, LanguageManager.getString(206), null, null);
			return;
		}

		gettingChara = drawChara ();
		gettingContent = gettingChara;
		if (gettingChara.skilllevel >= gettingChara.awakeTime.Length) {
			isSkillMax = true;
			gettingContentLevel = gettingChara.skilllevel;
			goGatcha ();
			return;
		}
		string req = "activateChara,id=" + Server.Player.myPlayer ().playerid + ",charaid=" + gettingChara.id + ",cost=0";
		new Server.Request<Server.Player.PlayerJSON> ().SendreqAsync (req, new Server.OnGetInfo (onPurchaseDone));
	}

	void onPurchaseDone(object obj){
		Server.Player.PlayerJSON response = (Server.Player.PlayerJSON)obj;
		if (response == null) {
			isInPurchase = false;
			SimpleDialog.showDialog (informDialogPrehab, LanguageManager.getString(175), null, null);
			return;
		}
		Server.Player player = Server.Player.myPlayer ();
		player.json = response;
		GuildAccount.DecreaseCoins (FEE);
		player.saveAsMe ();
		gettingContentLevel = response.characters [gettingChara.id];
		goGatcha ();
	}

	CharacterParams drawChara(){
		ArrayList charas = CharacterParams.allData ();
		charas.RemoveRange (DRAWABLE_CHARA_NUM, charas.Count - DRAWABLE_CHARA_NUM);
		float total = 0;
		foreach (CharacterParams c in charas) {
			total += c.rare;
		}
		float now = Random.value * total;
		foreach (CharacterParams c in charas) {
			now -= c.rare;
			if (now <= 0) {
				return c;
			}
		}
		return (CharacterParams)charas [charas.Count - 1];
	}

	protected override void onClickTap(){
		base.onClickTap ();
		SimpleTimer.setTimer (1.3f, takeDone);
	}

	public override void lastCameraTake(){
		statusAnalyzerManager.selectType (StatusAnalyzerManager.CHARACTER);
		base.lastCameraTake ();
	}

	protected override bool isLevelZero(){
		return gettingContentLevel <= 1;
	}
}
