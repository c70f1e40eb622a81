/*
 * Shows a window of six gold packs and connects it to the shared Store so that price loading,
 * purchase success and failure drive the UI and a server gold increase. Show clones the prefab,
 * sets every label to a loading text and either reuses a status bar it finds or creates one. Start
 * then assigns this window's handlers on the Store singleton before calling Init, because Init
 * logs an error if any handler is unset. onLoaded fills the labels and enables the buttons. A
 * button opens a confirm dialog whose confirm action calls purchase, and Store later calls
 * onPurchased, which asks the server to add the reward gold.
 */
using System;
using UnityEngine;

public class PurchaseWindow : MonoBehaviour
{

	public bool showStatusbar = false;
	public GameObject StatusPrehab;

	public GameObject DialogSimplePrehab;
	public GameObject[] Labels;
	public GameObject DialogTwinPrehab;
	public GameObject notificationPrehab;
	public GameObject StatusBar;
	/// <summary>
	/// True when Show found a status bar already in the scene; HideAndDestroy then changes that
	/// bar's status instead of destroying a bar this window did not create.
	/// </summary>
	private bool isStatusBarAlreadyExist;
	public GameObject RRInappBillingCallbackPrehab;
		
	private PurchaseIds.PurchaseId<PurchaseIds.IReward> itemToBuy;//アイテムの情報構造体的なやつ
	public bool canPushButton = false;//今押せるのか押せないのか
	/// <summary>
	/// Set on the first success callback so that repeated callbacks are ignored; it is cleared once
	/// the server reply is applied or when purchase starts a new buy.
	/// </summary>
	public bool isPurchased = false;
	private bool isWaitingReceiptCheck = false;
	private int consistencyCheckTriedNum = 0;

	/// <summary>
	/// Store keeps one delegate per callback, assigned with =, so whichever component runs Start
	/// last on the singleton receives every callback.
	/// </summary>
	public Store.Store store;
		
	/// <summary>
	/// Holds the array onLoaded received, in the order the store returned it.
	/// </summary>
	public Store.Price[] prices;//購入できる値段
		
	public static string ANDROID_KEY="YOUR_GOOGLE_PLAY_PUBLIC_KEY";
			
	public static GameObject Show(GameObject purchaseWindowPrehab)
	{
		// Everything below reads fields from the clone, not from the prefab.
		GameObject window = (GameObject)GameObject.Instantiate (purchaseWindowPrehab);//window自体を作る（予め作られたObject)
		GameObject[] labels = window.GetComponent<PurchaseWindow>().Labels;//Prehabとして用意していたラベル群
		foreach(GameObject g in labels)
		{
			// Labels keep this text until onLoaded overwrites them.
			g.GetComponent<UILabel>().text="loading...";//両立ラベルに読み込み中はlodingとしておく
		}
		if(window.GetComponent<PurchaseWindow>().showStatusbar){
			if(GameObject.Find("StatusPrehab")!=null)//もしステータスバーが既に出ているのであれば
			{
				window.GetComponent<PurchaseWindow>().isStatusBarAlreadyExist=true;
				window.GetComponent<PurchaseWindow>().StatusBar=GameObject.Find("StatusPrehab");
			}else{
				window.GetComponent<PurchaseWindow>().isStatusBarAlreadyExist=false;
				GameObject statusBarPrehab=window.GetComponent<PurchaseWindow>().StatusPrehab;//ステータスバーPrehabへの参照をstatusBarPrehabに格納
				window.GetComponent<PurchaseWindow>().StatusBar=GameObject.Instantiate(statusBarPrehab) as GameObject;//ステータスバーを作る
				window.GetComponent<PurchaseWindow>().StatusBar.GetComponent<StatusBar>().showAtLeftBottom(0);//左下に出す
			}
			// Runs for a found bar and a newly created bar alike.
			window.GetComponent<PurchaseWindow>().StatusBar.GetComponent<StatusBar>().DismissGoldPopup();
		}
		return window;
	}


	//初期化したいときはここに
	void Awake()
	{
		// Buttons stay disabled until onLoaded delivers prices.
		canPushButton=false;
	}

	// Use this for initialization
	void Start ()
	{
		isWaitingReceiptCheck = false;
		ThreadUtil.Initialize ();
		store = Store.Store.getInstance ();
		// All five handlers must be assigned before Init; the authorize failure path shares
		// onFailed.
		store.onPurchasedHandler=new Action<Store.Store.StoreSucceededInfo>(onPurchased);
		store.onLoadedHandler=new Action<Store.Price[]>(onLoaded);
		store.onFailedHandler = new Action<Store.Store.StoreFailedInfo>(onFailed);
		store.onCancelledHandler = new Action (onCancelled);
		store.onAuthorizeFailedHandler = new Action<Store.Store.StoreFailedInfo>(onFailed);
		// If the Store was initialised before, Init first drops its earlier platform event
		// subscriptions.
		store.Init ("YOUR_STORE_APP_ID", Server.Player.myPlayer().playerid, PurchaseIds.GetIdentifiers (), ANDROID_KEY);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	//Window全体を消したかったら
	public void HideAndDestroy()
	{
		// The status bar is destroyed only when this window created it.
		if(showStatusbar){
			if(!isStatusBarAlreadyExist){
				this.StatusBar.GetComponent<StatusBar>().HideAndDestroy();
			} else{
				this.StatusBar.GetComponent<StatusBar>().ChangeStatus(1);
			}
		}
		Destroy (this.gameObject);
	}
		
	/// <summary>
	/// number is 1-based, so OnClick3 reads PurchaseIds index 2 and prices[2]; clicks are ignored
	/// until prices have loaded.
	/// </summary>
	private void onClickButton(int number)
	{
		if (!canPushButton) {
			return;
		}
		Debug.Log ("button pushed no: " + number);
			PurchaseIds.PurchaseId<PurchaseIds.IReward> purchaseId = PurchaseIds.GetPurchaseIdByIndex (number - 1);
			// Stored because the dialog's confirm action, purchase, takes no arguments and reads
			// the item from here.
			this.itemToBuy = purchaseId;//記録したいとき

			Store.Price price = prices [number - 1];
			// Japanese text is built inline with the reward count; other languages use string 148
			// followed by the count in parentheses.
			if(LanguageManager.nowLanguage==LanguageManager.LANG_JA){
				var dialog = SimpleDialog.showDialog(
					DialogTwinPrehab,"金貨"+purchaseId.Reward.RewardNum.ToString()+"枚で購入しますか？",
					purchase,
					null);
			}else{
				var dialog = SimpleDialog.showDialog(
					DialogTwinPrehab,LanguageManager.getString(148) + "\n(" + purchaseId.Reward.RewardNum.ToString() + ")",
					purchase,
					null);
			}
		}

	/// <summary>
	/// Store.Purchase looks the id up as an iOS-form identifier; isPurchased is cleared so that the
	/// coming success callback is accepted.
	/// </summary>
	public void purchase()
	{
		Debug.Log("purchase start");
		this.isPurchased = false;

				store.Purchase(itemToBuy.Id);
			

	}

	/// <summary>
	/// Six button entry points, one for each label, each passing its fixed 1-based number.
	/// </summary>
	public void OnClick1()
	{
		onClickButton(1);
	}

	public void OnClick2()
	{
		onClickButton(2);
	}

	public void OnClick3()
	{
		onClickButton(3);
	}

	public void OnClick4()
	{
		onClickButton(4);
	}

	public void OnClick5()
	{
		onClickButton(5);
	}

	public void OnClick6()
	{
		onClickButton(6);
	}

	/// <summary>
	/// Store calls this after the product is consumed, with info.identifier set to the shared Id.
	/// </summary>
	public void onPurchased(Store.Store.StoreSucceededInfo info)
	{
		if(isPurchased)
			return;
		Debug.Log("onPurchased: "+info.identifier);
		isPurchased = true;
		PurchaseIds.PurchaseId<PurchaseIds.IReward> purchase =  PurchaseIds.GetPurchaseId(info.identifier);
		// The reward's gold count is sent as amount; the callback receives null when the request
		// fails.
		new Server.Request<Server.Player.PlayerJSON> ().SendreqAsync ("goldIncr,id=" + Server.Player.myPlayer ().playerid
			+ ",amount=" + purchase.Reward.RewardNum,
		            obj => {
			Server.Player.PlayerJSON res = (Server.Player.PlayerJSON)obj;
			// On failure the dialog's action closes the window, and isPurchased stays true.
			if(res == null){
				SimpleDialog.showDialog(
					DialogSimplePrehab,
					LanguageManager.getString(149),
					HideAndDestroy,
					null);
				return;
			}
			Server.Player s = Server.Player.myPlayer ();
			// The reply replaces the cached player JSON and is saved before the UI is refreshed.
			s.json = res;
			s.saveAsMe ();
			this.isPurchased = false;
			if(showStatusbar)
				this.StatusBar.GetComponent<StatusBar>().Refresh();

			//ここでいくつ購入したかを出す
			if(LanguageManager.nowLanguage==LanguageManager.LANG_JA){
				NotificationDialog.show (notificationPrehab, "金貨を"+purchase.Reward.RewardNum+"購入しました！", 3, 0);
			}else{
				NotificationDialog.show (notificationPrehab, LanguageManager.getString(150)+ purchase.Reward.RewardNum, 3, 0);
			}
		});
	}
		
	/// <summary>
	/// The six shared ids gold_1 to gold_6 are mapped to Android ids with the same prefix
	/// Identifier adds, because the Price objects Store builds carry the platform product id.
	/// </summary>
	public void onLoaded(Store.Price[] prices)
	{
		Debug.Log("onLoaded");
		// Buttons are enabled before the labels are filled.
		canPushButton=true;
		Debug.Log ("Prices loaded (length: " + prices.Length + ")");
		this.prices = prices;
		string[] ids = new string[]{"gold_1", "gold_2", "gold_3", "gold_4", "gold_5", "gold_6"};
		string[] androidIds = new string[]{"gold_1", "gold_2", "gold_3", "gold_4", "gold_5", "gold_6"};
		for(int i = 0; i < androidIds.Length; i++)
		{
			androidIds[i] = "jp.melvolor." + androidIds[i];
		}
		for(int i = 0; i < androidIds.Length; i++)
		{
			PurchaseIds.PurchaseId<PurchaseIds.IReward> purchaseId = PurchaseIds.GetPurchaseId(ids[i]);
			Store.Price price = Store.Price.FindPrice(prices, androidIds[i]);
			string name;
			if(LanguageManager.nowLanguage==LanguageManager.LANG_JA){
				name = "金貨" + purchaseId.Reward.RewardNum + "枚";
			}else{
				name = LanguageManager.getString(150) + purchaseId.Reward.RewardNum;
			}
			// For a reward of 100 and a price string of 120, the Japanese label reads 金貨100枚(120).
			string text = name + '(' + price.price + ')';
			Labels[i].GetComponent<UILabel>().text = text;
		}
	}
		
	/// <summary>
	/// Cancelling changes nothing in this window.
	/// </summary>
	public void onCancelled()
	{//ここではもう使わないけどな
	}
		
	/// <summary>
	/// Handles load, purchase and authorize failures alike; it shows string 151 with the error in
	/// parentheses and leaves the window open.
	/// </summary>
	public void onFailed(Store.Store.StoreFailedInfo info)
	{
		Debug.Log("onFalied");
		SimpleDialog.showDialog(
			DialogSimplePrehab,
			LanguageManager.getString (151)+"("+info.errorMessage+")",
			null,
			null);
	}

	/// <summary>
	/// Adds a fixed 100 gold on the server without the store, then updates the player and status
	/// bar the same way onPurchased does.
	/// </summary>
	private void DebugBuy()
	{
		new Server.Request<Server.Player.PlayerJSON> ().SendreqAsync ("goldIncr,id=" + Server.Player.myPlayer ().playerid
			+ ",amount=100",
		            obj => {
			Server.Player.PlayerJSON res = (Server.Player.PlayerJSON)obj;
			if(res == null){
				SimpleDialog.showDialog(
					DialogSimplePrehab,
					LanguageManager.getString(149),
					HideAndDestroy,
					null);
				return;
			}
			Server.Player s = Server.Player.myPlayer ();
			s.json = res;
			s.saveAsMe ();
			this.isPurchased = false;
			if(showStatusbar)
				this.StatusBar.GetComponent<StatusBar>().Refresh();

			if(LanguageManager.nowLanguage==LanguageManager.LANG_JA){
				SimpleDialog.showDialog(
					SimpleDialog.DialogType.Inform,
					"金貨を100購入しました！(※デバッグなので100枚なのです。)",
					null,
					null);
			}else{
				SimpleDialog.showDialog(
					SimpleDialog.DialogType.Inform,
					LanguageManager.getString(150) + "100(※デバッグなので100枚なのです。)",
					null,
					null);
			}
		});
	}
}
