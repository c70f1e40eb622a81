using System;
using UnityEngine;

/// <summary>
/// The stamina gauge: stamina now and at most, and the time until it is full again.
/// </summary>
public class StaminaBar : MonoBehaviour {

	public UILabel staminaLabel;
	public UILabel timeLabel;
	public GameObject restoreButton;

	/// <summary>
	/// Run when the restore page opens and when it closes (RoomLower hides and reopens its dialog).
	/// </summary>
	public Action OnClickRestore;
	public Action OnCloseRestore;

	WebViewManager restorePage;

	public static StaminaBar show(GameObject prefab, bool withRestore) {
		StaminaBar bar = ((GameObject)Instantiate(prefab)).GetComponent<StaminaBar>();
		bar.show(withRestore);
		return bar;
	}

	/// <summary>
	/// Fetches the player's data and shows it on every gauge.
	/// </summary>
	public static void RefleshPlayerData() {
		Server.Player.myPlayer().reflesh(() => {
			foreach (StaminaBar bar in FindObjectsOfType<StaminaBar>()) {
				bar.refresh();
			}
		});
	}

	public void show(bool withRestore) {
		gameObject.SetActive(true);
		restoreButton.SetActive(withRestore);
		refresh();
	}

	public void dismiss() {
		gameObject.SetActive(false);
	}

	void Start() {
		InvokeRepeating("refresh", 1f, 1f);
	}

	void refresh() {
		Server.Player player = Server.Player.myPlayer();
		staminaLabel.text = player.getNowStamina() + "/" + player.json.stamina_max;
		TimeSpan left = player.getIntervalTillAllRestoreStamina();
		timeLabel.text = left.TotalSeconds > 0 ? string.Format("{0:00}:{1:00}", (int)left.TotalMinutes, left.Seconds) : "";
	}

	/// <summary>
	/// The restore button's handler: the stamina page of the guild site, closed by its "return".
	/// </summary>
	public void onClickRestore() {
		if (OnClickRestore != null) {
			OnClickRestore();
		}
		restorePage = WebViewManager.ShowWebView(ZenveTraConnecter.GetWebViewAddress("/stamina"), message => {
			if (message.StartsWith("return")) {
				restorePage.Close();
				RefleshPlayerData();
				if (OnCloseRestore != null) {
					OnCloseRestore();
				}
			}
		}, true, true);
	}
}
