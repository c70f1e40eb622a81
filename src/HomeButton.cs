using UnityEngine;

/// <summary>
/// The button back to the Home screen; screens that cover the street hide it while they are open.
/// </summary>
public class HomeButton : MonoBehaviour {

	public static HomeButton instance;

	void Awake() {
		instance = this;
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void Show() {
		gameObject.SetActive(true);
	}
}
