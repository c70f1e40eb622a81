/*
 * Shows one dimming overlay loaded from resources and lets chosen UI widgets sit above it. FadeIn
 * creates the overlay and resets the saved-depth table. ForceDeeperThan raises widget depths and
 * records their originals. Dismiss fades the overlay out, and once the fade ends RestoreDepth puts
 * those depths back and the overlay is destroyed. The static blackScreen field marks an overlay as
 * live.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlackScreen : MonoBehaviour {
	public static GameObject blackScreen;
	public static Dictionary<GameObject,int> oldDepth;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static GameObject FadeIn(float interval, float delay, float maxalpha){
		// Only one overlay may exist at a time, so a second call returns null.
		if (blackScreen != null) {
			Debug.LogWarning("BlackScreen called twice!");
			return null;
		}
		
		GameObject blackcreen = (GameObject)Resources.Load ("Tutorial/blackScreen");
		GameObject newblack = (GameObject)Instantiate (blackcreen);
		BlackScreen.Initialize ();
		ScreenUtil.fadeUI(newblack, interval, delay, 0f, maxalpha, true);
		blackScreen = newblack;
		
		return newblack;
	}

	public static void Initialize(){
		oldDepth = new Dictionary<GameObject, int>();
	}

	public static void ForceDeeperThan(GameObject obj){
		//blackscreenより上に出す
		if (blackScreen == null) {
			return;
		}
		ArrayList childrens = ScreenUtil.getChildren (obj, new ArrayList ());
		foreach (GameObject tar in childrens) {
			setDepth(tar);
		}
	}
	
	private static void setDepth(GameObject obj) {
		int blackDepth = blackScreen.GetComponent<UIWidget> ().depth;
		int depth = obj.GetComponent<UIWidget> ().depth;

		// Each raised widget's original depth is recorded once; Add throws if the same object is
		// raised again before RestoreDepth clears the table.
		oldDepth.Add (obj, depth);

		// For example, an overlay at depth 10 and a widget at 3 give 14. This keeps the relative
		// order among raised widgets.
		obj.GetComponent<UIWidget> ().depth = blackDepth + depth + 1;
	}

	public static void Dismiss(float interval, float delay){

		float alpha = blackScreen.GetComponent<UIWidget>().alpha;
		ScreenUtil.fadeUI(blackScreen, interval, delay, alpha, 0f, true);
	
		// The timer length equals delay plus fade time, so depths are restored only after the
		// overlay is fully transparent.
		SimpleTimer.setTimer(interval + delay,() =>{
			RestoreDepth();
			Destroy(blackScreen);
		});
	}

	public static void RestoreDepth()
	{
		foreach (KeyValuePair<GameObject,int> pair in oldDepth) {
			pair.Key.GetComponent<UIWidget>().depth = pair.Value;
		}
		Initialize ();
	}


}
