using System;
using UnityEngine;

namespace Store{

	public class Store : MonoBehaviour {
		
		// Callbacks
		public Action<Price[]> onLoadedHandler;
		public Action<StoreSucceededInfo> onPurchasedHandler;
		public Action onCancelledHandler;
		public Action<StoreFailedInfo> onFailedHandler;
		
		public Action<StoreFailedInfo> onAuthorizeFailedHandler;
		
		private string purchasingProductId=string.Empty;
		
		// user settings
		private string _appId;
		private string _userId;
		private string _androidKey;
		private Identifiers _identifiers;
	
		/// <summary>
		/// The actual store component.
		/// </summary>
		private static GameObject gameObject=null;
		
		public Store(){
		}
	
		/// <summary>
		/// Gets the singleton's instance.
		/// </summary>
		/// <returns>The instance.</returns>
		public static Store getInstance()
		{
			if(Store.gameObject==null)
			{
				Debug.Log("[Store] Create new gameObject for store component.");
				Store.gameObject=new GameObject();
				Store.gameObject.name="StoreManager";
				Store store=Store.gameObject.AddComponent<Store>() as Store;
				return store;
			}
			else
			{
				return Store.gameObject.GetComponent<Store>();
			}
		}

		/// <summary>
		/// Init store module.
		/// </summary>
		/// <param name="appId">App guard id</param>
		/// <param name="userId">Store user id</param>
		/// <param name="identifiers">Product's identifiers</param>
		/// <param name="androidKey">Google IAP publish key</param>
		public void Init(string appId, string userId, Identifiers identifiers,string androidKey)
        {
			if(this._appId!=null)
			{
				this.resetCallbacks();
			}
    		
    		this._appId=appId;
    		this._userId=userId;
			this._androidKey=androidKey;
    		this._identifiers=identifiers;
    		
    		if(this.onLoadedHandler==null||
				this.onPurchasedHandler==null||
				this.onCancelledHandler==null||
				this.onFailedHandler==null||
				this.onAuthorizeFailedHandler==null)
    		{
				Debug.LogError("Set callbacks before Init!");
    		}

#if UNITY_IPHONE
#elif UNITY_ANDROID
			this.initAndroid();
#else
#endif
        }

		/// <summary>
		/// Start purchase process.
		/// </summary>
		/// <param name="id">Product identifier</param>
		public void Purchase(string id)
		{
			Debug.Log("Purchase called with id: "+id);

#if UNITY_IPHONE
#elif UNITY_ANDROID
			string androidid = this._identifiers.FindFromiOSId(id).IdAndroid;
			this.purchasingProductId = androidid;
			GoogleIAB.purchaseProduct(androidid);

#else
#endif
		}

		private void OnDestroy()
		{
			Debug.Log("[Store] Disposing store.");
		
#if UNITY_IPHONE
#elif UNITY_ANDROID
			this.disposeAndroid();
#else
#endif
		}

		private void resetCallbacks()
		{
			Debug.Log("[Store] Resetting callbacks.");

#if UNITY_IPHONE
#elif UNITY_ANDROID
			this.androidResetCallbacks();
#else
#endif
		}
		
		//Codes below is android specific.
		private void initAndroid()
		{
			GoogleIAB.enableLogging(true);
			GoogleIABManager.purchaseSucceededEvent+=androidReceiptCheck;
			GoogleIABManager.purchaseFailedEvent += androidReconsume;
			GoogleIABManager.consumePurchaseSucceededEvent += androidConsumed;
			GoogleIABManager.billingNotSupportedEvent += androidNotSupported;
			GoogleIABManager.billingSupportedEvent += androidSupported;
			GoogleIABManager.queryInventorySucceededEvent += androidLoaded;
			GoogleIABManager.queryInventoryFailedEvent += androidFailed;

			GoogleIAB.init(this._androidKey);

			GoogleIAB.setAutoVerifySignatures(true);
		}
		
		private void disposeAndroid()
		{
			this.androidResetCallbacks();
		}
		
		private void androidResetCallbacks()
		{
			GoogleIABManager.purchaseSucceededEvent -= androidReceiptCheck;
			GoogleIABManager.purchaseFailedEvent -= androidReconsume;
			GoogleIABManager.consumePurchaseSucceededEvent -= androidConsumed;
			GoogleIABManager.billingNotSupportedEvent -= androidNotSupported;
			GoogleIABManager.billingSupportedEvent -= androidSupported;
			GoogleIABManager.queryInventorySucceededEvent -= androidLoaded;
			GoogleIABManager.queryInventoryFailedEvent -= androidFailed;
		}

		void androidReconsume(string error,int type)
		{
			Debug.Log("[STORE]purchaseFailedEvent called with: "+error+"/"+type);
			if(type==7)
			{
				if(this.purchasingProductId.Length==0)
				{
					Debug.Log("[STORE]purchasingProductId is empty!");
					return;
				}
				Debug.Log("[STORE]Reconsuming: "+this.purchasingProductId);
				GoogleIAB.consumeProduct(this.purchasingProductId);
				Debug.Log("[STORE]Reconsuming call finished: "+this.purchasingProductId);
			}
		}
		
		void androidLoaded(System.Collections.Generic.List<GooglePurchase> purchaselist, System.Collections.Generic.List<GoogleSkuInfo> skulist)
		{
			System.Collections.Generic.List<Price> prices = new System.Collections.Generic.List<Price>();
			Debug.Log("[STORE]skulist count: " + skulist.Count);
			foreach(GoogleSkuInfo sku in skulist)
			{
				Debug.Log("[STORE]sku :"+sku.title+" / "+sku.price+" / "+sku.priceCurrencyCode);
				Price p=new Price(sku.productId,sku.price,sku.priceCurrencyCode,sku.title);
				prices.Add(p);
			}
			Debug.Log("[STORE]skulist end");
			Debug.Log("Store-google: store loaded");
			if(this.onLoadedHandler==null)
			{
				return;
			}
			this.onLoadedHandler(prices.ToArray());
		}
		
		void androidReceiptCheck(GooglePurchase purchase)
		{
			Identifier i=this._identifiers.FindFromAndroidId(purchase.productId);

			GoogleIAB.consumeProduct(purchase.productId);
		}

		void androidConsumed(GooglePurchase purchase)
		{
			Debug.Log("[STORE]consumed!");
			if(this.onPurchasedHandler==null)
			{   
				Debug.LogWarning("[STORE]onPurchaseHandler is null!");
				return;
			}   
			Identifier i = this._identifiers.FindFromAndroidId(purchase.productId);
			StoreSucceededInfo info=new StoreSucceededInfo();
			info.identifier=i.Id;
			this.onPurchasedHandler(info);
		}
		
		void androidFailed(string error)
		{
			if(this.onFailedHandler==null)
			{
				return;
			}
			StoreFailedInfo info=new StoreFailedInfo();
			info.identifier=null;
			info.errorMessage=error;
			this.onFailedHandler(info);
		}
		
		void androidSupported()
		{
			Debug.Log("Store-google: billing is supported");
			GoogleIAB.queryInventory(this._identifiers.GetAndroidIdentifiers());
		}
		
		void androidNotSupported(string error)
		{
			Debug.Log("Store-google: billing is not supported");
			androidFailed(error);
		}
		
		public class StoreSucceededInfo
		{ 
			public string identifier;
		}
	
		public class StoreFailedInfo
		{ 
			public string identifier;
			public string errorMessage;
		}
	}
}
