/*
 * Opens a settings dialog from a prefab and keeps one flag in step with its check toggle; the
 * static manager set in Start lets other scripts hide or show this object.
 */
using UnityEngine;

public class SettingManager : MonoBehaviour {
	public static SettingManager manager;

	public GameObject settingPrehab;
	GameObject settingdialog;

	// Use this for initialization
	void Start () {
		manager = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void settingPushed(){
		settingdialog = (GameObject)Instantiate (settingPrehab);
		EventDelegate.Add (Player.findObject (settingdialog.transform, "close").GetComponent<UIButton> ().onClick, new EventDelegate.Callback (closePushed));
		// The toggle shows the inverse of BOOL_IS_NORMAL_CAMERA, so checked means the flag is
		// false.
		Player.findObject (settingdialog.transform, "check").GetComponent<UIToggle> ().value = !FlagManager.getFlag (FlagManager.BOOL_IS_NORMAL_CAMERA);
	}
	public void Hide(){
		gameObject.SetActive (false);
	}
	public void Appear(){
		gameObject.SetActive (true);
	}

	public void closePushed(){
		// Needs settingPushed to have run first, and writes the inverse back before the dialog is
		// destroyed.
		FlagManager.setFlag (FlagManager.BOOL_IS_NORMAL_CAMERA, !Player.findObject (settingdialog.transform, "check").GetComponent<UIToggle> ().value);
		Destroy (settingdialog);
	}


}
