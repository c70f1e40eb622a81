/*
 * Shows a "changing master" overlay for as long as a networked object exists. Show spawns that
 * object through PhotonNetwork, so every client in the room gets a copy. Each copy's Start freezes
 * time and shows the view. Stop destroys the object over the network, and OnDestroy then restores
 * the time scale and removes the view. isShowing guards against duplicates.
 */
using UnityEngine;

public class TransViewManager : MonoBehaviour {
	public static bool isShowing = false;
	public static GameObject transViewManager;
	public GameObject transView;
	private float oldTimeScale;


	public static void Show()
	{
		if (isShowing) 
		{
			Debug.LogWarning("TransView called twice!");
			return;
		}

		transViewManager = PhotonNetwork.Instantiate("TransViewManager", Vector3.zero, Quaternion.identity, 0);

	}

	public static void Stop()
	{
		PhotonNetwork.Destroy (transViewManager);
	}

	void Start () {
		isShowing = true;
		stopTime();
		GameObject prefab = (GameObject)Resources.Load("TransView");
		transView = (GameObject)Instantiate (prefab);
		setLabel (transView);
	}

	void OnDestroy(){
		Destroy (transView);
		resumeTime ();
		isShowing = false;
	}

	private void stopTime(){
		// The saved scale is what resumeTime puts back; a scale of 0 stops scaled game time.
		oldTimeScale = Time.timeScale;
		Time.timeScale = 0;
	}

	private void resumeTime(){
		Time.timeScale = oldTimeScale;
	}
	
	private void setLabel(GameObject transView){
		int lang = LanguageManager.nowLanguage;
		UILabel label = transView.GetComponentInChildren<UILabel> ();
		if (lang == LanguageManager.LANG_JA) {
			label.text = "マスターを切り替えています…";
		}else{
			label.text = "Changing the master client...";
		}
		// The local player is also released if something is grabbing it.
		if (Player.myPlayer.isGrabbed) {
			Player.myPlayer.onPlayerUnGrabbed();
		}
	}
}
