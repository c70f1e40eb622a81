/*
 * A timed banner: show instantiates it, sets its text and schedules a start and an end time;
 * Update then slides it down 0.15 at start and back up at end, each only once.
 */
using UnityEngine;

public class NotificationDialog : MonoBehaviour {
	private float start;
	private float end;

	/// <summary>
	/// Shared by all banners; each show raises it by 2, so a newer banner's sprite (depth) and
	/// label (depth + 1) draw above older ones.
	/// </summary>
	private static int depth = 40;

	private bool isAlreadyShown;
	private bool isAlreadyHidden;
	private GameObject target;

	public static GameObject show(string message,float interval = 3,float delay = 0){
		return show ((GameObject) Resources.Load ("ScreenUtil/NotificationDialog"),message,interval,delay);
	}

	public static GameObject show(GameObject DialogPrehab, string message, float interval, float delay){
		GameObject Dialog = (GameObject)GameObject.Instantiate (DialogPrehab);
		NotificationDialog scpt = Dialog.GetComponent<NotificationDialog> ();
		Dialog.transform.GetChild (0).gameObject.GetComponent<UILabel>().text = message;

		depth += 2;
		Dialog.GetComponent<UISprite>().depth = depth;
		Dialog.transform.GetChild (0).gameObject.GetComponent<UILabel>().depth = depth + 1;

		// Example: delay 0 and interval 3 at time 10 give start 10 and end 13.
		scpt.start = Time.time + delay;
		scpt.end = scpt.start + interval;
		scpt.target = Dialog;
		return Dialog;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time >= start && !isAlreadyShown){
			isAlreadyShown = true;
			if(target != null) ScreenUtil.moveUI (target, new Vector2 (0, -0.15f), 0.6f, ScreenUtil.CURVEMODE_EASEOUT, false, 0, false, true);
		}
		if(Time.time >= end && !isAlreadyHidden){
			isAlreadyHidden = true;
			if(target != null) ScreenUtil.moveUI (target, new Vector2 (0, 0.15f), 0.45f, ScreenUtil.CURVEMODE_EASEIN, false, 0, false, true);
		}

	}
}
