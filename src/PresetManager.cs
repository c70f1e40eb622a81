/*
 * Toggles the preset menu from a button. Update hides the menu again whenever isHidden is set but
 * the menu became active anyway. The static manager points at the last started instance, which
 * PresetComp calls.
 */
using UnityEngine;

public class PresetManager : MonoBehaviour {
	public static PresetManager manager = null;
	GameObject menu;
	bool isHidden;

	void Start () {
		manager = this;
		menu = Player.findObject (transform, "menu");
		isHidden = true;
	}

	void OnClickPreset(){
		isHidden = !isHidden;
		setVisiblity(!isHidden);
	}

	public void setVisiblity(bool isVisible){
		menu.SetActive (isVisible);
	}

	public void onClickPresetComponent(int index){

	}

	// Update is called once per frame
	void Update () {
		if (isHidden && menu.activeInHierarchy) {
			setVisiblity(false);
		}
	}
}
