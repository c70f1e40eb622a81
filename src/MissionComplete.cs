/*
 * Start runs ScreenUtil fade and scale animations on this object and its "letter" child, and
 * schedules Dismiss 3.5 seconds later. Dismiss reruns the fade with its last two values swapped
 * and scales the letter wide and flat.
 */
using UnityEngine;

public class MissionComplete : MonoBehaviour {
	// Use this for initialization
	void Start () {
		ScreenUtil.fadeUI (gameObject, 1f, 0f, 0f, 1f, true);
		ScreenUtil.ScaleUI (Player.findObject(gameObject.transform, "letter"), new Vector2 (1.3f, 1f), 1f, ScreenUtil.CURVEMODE_EASEOUT, 0f, true);
		SimpleTimer.setTimer (3.5f, Dismiss);
	}
	
	public void Dismiss () {
		ScreenUtil.fadeUI (gameObject, 1f, 0f, 1f, 0f, true);
		ScreenUtil.ScaleUI (Player.findObject(gameObject.transform, "letter"), new Vector2 (2f, 0.1f), 1.5f, ScreenUtil.CURVEMODE_EASEOUT, 0f, false);
	}
	void Update () {

	}

}
