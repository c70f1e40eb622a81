/*
 * Shows the coin summary window. setNumbers works out the coin total after the bonbe deduction and
 * hides the deduction widgets. startAnimation then counts the labels up from zero and, when a
 * deduction applies, fades the bonbe widgets out and the deduction widgets in. setNumbers must run
 * first, because startAnimation reads the values it stores.
 */
using UnityEngine;

public class OtherWindow : MonoBehaviour {
	public GameObject coin_o;
	public GameObject coinMinus_o;
	public GameObject bonbe_o;
	public GameObject allCoins_o;

	public GameObject coinPic;
	public GameObject bonbePic;
	public GameObject str1;
	public GameObject str2;
	
	int coin;

	int coinMinus;
	int bonbe;
	
	public int allCoins;

	/// <summary>
	/// True when the coins cover the full deduction; set inside setNumbers.
	/// </summary>
	bool isNotMinus;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setNumbers(int coin,int bonbe){
		this.coin = coin;
		this.bonbe = bonbe;

		coinMinus = bonbe* RankingManager.BONBE_COST ;

		// The total is clamped at zero. Coin 250 with bonbe 3 costs 300 and gives 0 with
		// isNotMinus false, while coin 500 gives 200.
		allCoins = (isNotMinus = (coin - bonbe*RankingManager.BONBE_COST )>= 0)?coin-bonbe*RankingManager.BONBE_COST :0;

		coinMinus_o.GetComponent<UILabel>().text = "" + coinMinus;
		coinMinus_o.GetComponent<UILabel>().alpha = 0;

		coinPic.GetComponent<UIWidget>().alpha=0;
		str2.GetComponent<UIWidget>().alpha = 0;

	}

	public void startAnimation(){
		float animationInterval = 0.5f;
		NumberAnimation.startAnimation(coin_o,0,coin,animationInterval,0);
		NumberAnimation.startAnimation(bonbe_o,0,bonbe,animationInterval,0);
		NumberAnimation.startAnimation(allCoins_o,0,allCoins,animationInterval,0);

		float t = 1.05f;
		float fadeInterval = 0.4f;

		// The fade swap runs only when something is deducted and the coins covered it, so a
		// clamped total keeps the bonbe widgets shown.
		if(coinMinus>0 && isNotMinus == true){
			ScreenUtil.fadeUI(bonbe_o,fadeInterval,t,1,0,true);
			ScreenUtil.fadeUI(bonbePic,fadeInterval,t,1,0,true);
			ScreenUtil.fadeUI(str1,fadeInterval,t,1,0,true);
			
			ScreenUtil.fadeUI(coinMinus_o,fadeInterval,t,0,1,true);
			ScreenUtil.fadeUI(coinPic,fadeInterval,t,0,1,true);
			ScreenUtil.fadeUI(str2,fadeInterval,t,0,1,true);
		}
	}
}
