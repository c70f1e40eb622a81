using UnityEngine;
using System.Collections;
using System;

public class ItemGatyaUIEffect : MonoBehaviour {

	public GameObject logo;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public class GatyaData {
		public string id {get;set;}
		public string name_ja {get;set;}
		public string name_en {get;set;}
		public string name_es {get;set;}
		public string name_ko {get;set;}
		public string name_zh {get;set;}
		public int coin {get;set;}
		public int gold {get;set;}
		public int ticket {get;set;}
		public string pic {get;set;}
		public string logo {get;set;}
	}

	/// <summary>
	/// The screen stays black until the data and logo have loaded, or the data failed to load. The
	/// callback runs first, when the data loaded, then a one-second fade, and the black object is
	/// turned off after it.
	/// </summary>
	public void ShowLogo(string gatya_id, Action<GatyaData> callback) {
		var black = transform.FindChild ("black").gameObject;
		// 真っ黒け
		black.SetActive(true);
		StartCoroutine(LoadImage (gatya_id, (GatyaData data) => {
			if(data != null) {
				callback(data);
			}
			ScreenUtil.fadeUI(black, 1f, 0f, 1.0f, 0f, false);
			SimpleTimer.setTimer(1f, () => {
				if(black != null) {
					black.SetActive(false);
				}
			});
		}));

	}

	/// <summary>
	/// The two downloads run in order, because the logo URL comes from the first response. The
	/// callback runs only after both finish, or with null when the data fails to load.
	/// </summary>
	public IEnumerator LoadImage(string id, Action<GatyaData> callback) {
		Debug.Log("[ItemGatyaUIEffect] Load Gatya Data:" + ItemGatyaManager.gatyaApiBaseUrl + "/get/" + id);
		// api から /get/Medieval -> logoのURL
		WWW www = new WWW(ItemGatyaManager.gatyaApiBaseUrl + "/get/" + id);
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.Log("[ItemGatyaUIEffect] Load Gatya Data error:" + www.error);
			callback (null);
			yield break;
		}
		GatyaData data = KSParser.Parse (www.text).ToObject<GatyaData> ();

		// ロゴ画像のロード
		WWW img = new WWW (data.logo);
		yield return img;
		logo.GetComponent<UITexture> ().mainTexture = img.texture;
		callback (data);
	}
	
	public void BlackOut(float interval, Action callback = null) {
		var black = transform.FindChild ("black").gameObject;
		black.SetActive (true);
		ScreenUtil.fadeUI (black, interval, 0f, 0f, 1.0f, false);
		// The callback fires after interval, when the fade to black is done.
		if(callback != null) {
			SimpleTimer.setTimer(interval, () => {
				callback();
			});
		}
	}

	public void WhiteOut(float interval, Action callback = null) {
		var white = transform.FindChild("white").gameObject;
		white.SetActive(true);
		ScreenUtil.fadeUI(white, interval, 0f, 0f, 1.0f, false);
		if(callback != null) {
			SimpleTimer.setTimer(interval, () => {
				callback();
			});
		}
	}

	public void DismissWhiteOut(float interval) {
		var white = transform.FindChild("white").gameObject;
		ScreenUtil.fadeUI(white, interval, 0f, 1.0f, 0f, false);
		SimpleTimer.setTimer(interval, () => {
			// The check covers the white object being destroyed during the fade.
			if(white != null) {
				white.SetActive(false);
			}
		});
	}
}
