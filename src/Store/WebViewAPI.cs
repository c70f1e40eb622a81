/*
 * Bridges a web view's JavaScript to the Store and reports results back by evaluating unityStore
 * callbacks in the page. Initialize creates one GameObject holding this component, and Execute
 * forwards purchase commands to it. Start assigns this instance's handlers on the shared Store
 * singleton and calls Init, replacing any handlers set elsewhere. A successful purchase is
 * credited before the page is told: gold_ ids through the game server and gp_ ids through the
 * player's guild points, while any other id is reported as a failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Store{	
	public class WebViewAPI : MonoBehaviour
	{
		private const string STORE_APPLICATION_ID="YOUR_STORE_APP_ID";//guardで申請するやつ
		
		private WebViewObject webview;
		private Store store;
		
		/// <summary>
		/// Set only by Initialize; while it is null, Execute drops purchases with a warning.
		/// </summary>
		private static WebViewAPI instance;
		private static GameObject gameObject=null;
		
		/// <summary>
		/// Execute WebView JavaScript command.
		/// </summary>
		/// <param name="webview">WebView object.</param>
		/// <param name="command">JS command.</param>
		public static void Execute(WebViewObject webview,string command)
		{
			// The prefix is 15 characters, so store-purchase-gold_1 yields gold_1; other commands
			// are ignored.
			if(command.StartsWith("store-purchase-"))//最初の15文字がstore-purchase-であれば
			{
				if(instance!=null)
				{
					instance.purchase(command.Substring(15));//jsから15文字目移行を使って、ゲーム内の機能に通知する
				}else{
					Debug.LogWarning("[WebViewAPI] call Initialize() before purchase.");
				}
			}
		}

		/// <summary>
		/// Initialize guard module in webviewobject.
		/// </summary>
		/// <param name="webview">WebView object.</param>
		public static void Initialize(WebViewObject webview)
		{
			// A later call with another web view keeps the first one.
			if(WebViewAPI.gameObject==null)
			{
				Debug.Log("[WebViewAPI] Create new gameObject for WebViewAPI.");
				ThreadUtil.Initialize();
				WebViewAPI.gameObject=new GameObject();
				WebViewAPI.gameObject.name="WebViewAPI";
				WebViewAPI.gameObject.AddComponent<EasyStoreKit>();
				WebViewAPI.instance=WebViewAPI.gameObject.AddComponent<WebViewAPI>() as WebViewAPI;
				WebViewAPI.instance.webview=webview;
			}else{
				Debug.Log("[WebViewAPI] WebViewAPI gameObject is already existed.");
			}
		}
		
		private void Start()
		{
			this.store=Store.getInstance();
			this.store.onLoadedHandler=onLoaded;
			this.store.onPurchasedHandler=onSucceeded;
			this.store.onFailedHandler=onFailed;
			this.store.onAuthorizeFailedHandler=onFailed;
			this.store.onCancelledHandler=onCancelled;
			this.store.Init(STORE_APPLICATION_ID,GuildAccount.PlayerId,PurchaseIds.GetIdentifiers(),PurchaseWindow.ANDROID_KEY);
		}
		
		/// <summary>
		/// The id from the page goes to Store.Purchase as an iOS-form identifier.
		/// </summary>
		private void purchase(string id)
		{
			Debug.Log("[WebViewAPI] purchase:"+id);
			this.store.Purchase(id);
		}
		
		public void onLoaded(Price[] prices)
		{
			Debug.Log("[WebViewAPI] onLoaded.");
			//do nothing;
		}
		
		public void onSucceeded(Store.StoreSucceededInfo info)
		{
			Debug.Log("[WebViewAPI] onSucceeded. identifier:"+info.identifier);

			PurchaseIds.PurchaseId<PurchaseIds.IReward> purchase_id = PurchaseIds.GetPurchaseId(info.identifier);//goldであるかguildpointsであるか
			// Chooses where to credit the purchase by the prefix of the shared Id.
			if(purchase_id.Id.StartsWith("gold_"))
			{
				new Server.Request<Server.Player.PlayerJSON>().SendreqAsync("goldIncr,id=" + Server.Player.myPlayer().playerid + ",amount=" + purchase_id.Reward.RewardNum, obj =>
				{
					this.webview.EvaluateJS("unityStore.onSucceeded(\""+info.identifier+"\");");
					
				});
			}else if(purchase_id.Id.StartsWith("gp_"))
			{
				var client = GuildConnecter.client;
				// The guild comes from the current account, and the reward count is sent as the
				// amount query.
				var path = "/guilds/" + GuildAccount.Me.guild+"/guildpoints";
				var query = new Dictionary<string,string>();
				query.Add("amount",purchase_id.Reward.RewardNum.ToString());
				client.PostWithAuth(path, query, res=>{
					this.webview.EvaluateJS("unityStore.onSucceeded(\""+info.identifier+"\");");
				}, err=>{
					fail(info.identifier,"Connection to guild failed. error:"+err.body);
				});
			}else{
				fail(info.identifier,"Purchase ID ["+info.identifier+"] is not found.");
			}
		}
		
		/// <summary>
		/// Wraps the id and message so they take the same onFailed path as store failures; the page
		/// receives only the id.
		/// </summary>
		private void fail(string id,string message)//失敗
		{
			Debug.Log("[WebViewAPI] fail:"+id+" message:"+message);
			Store.StoreFailedInfo info=new Store.StoreFailedInfo();
			info.identifier=id;
			info.errorMessage=message;
			this.onFailed(info);
		}
		
		public void onFailed(Store.StoreFailedInfo info)
		{
			Debug.Log("[WebViewAPI] onFailed.");
			// Store load failures carry a null identifier, and concatenating null yields an empty
			// string, so the page gets "".
			this.webview.EvaluateJS("unityStore.onFailed(\""+info.identifier+"\");");
		}
		
		public void onCancelled()
		{
			Debug.Log("[WebViewAPI] onCanceled.");
			// Forwards cancellation to the page without an identifier.
			this.webview.EvaluateJS("unityStore.onCancelled();");
		}
	}
}
