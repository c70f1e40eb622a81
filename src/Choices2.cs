/*
 * A two-button dialog: Show builds it from a prefab, fills both labels, stores one callback per
 * button, then fades it in and slides it in from appearfrom. HideAndDestroy slides it out and
 * removes the object later by timer.
 */
using UnityEngine;

public class Choices2 : ORDialog {

	public static float interval = 0.7f;

	public delegate void Choices2Delegate();

	public Choices2Delegate UpDelegate;
	public Choices2Delegate BottomDelegate;

	// Use this for initialization
	void Start () {
	   
	}
	
	// Update is called once per frame
	void Update () {

	}

	public static GameObject Show(GameObject prehab,string up,string bottom,Vector2 appearfrom,Choices2Delegate updel,Choices2Delegate bottomdel){
		GameObject g = (GameObject)Instantiate (prehab);
		// The dialog starts at alpha 0 before fadeUI runs over 0.2.
		g.GetComponent<UIWidget> ().alpha = 0;
		Player.findObject (g.transform, "LabelUp").GetComponent<UILabel> ().text = up;
		Player.findObject (g.transform, "LabelBottom").GetComponent<UILabel> ().text = bottom;

		g.GetComponent<Choices2> ().UpDelegate = updel;
		g.GetComponent<Choices2> ().BottomDelegate = bottomdel;

		ScreenUtil.fadeUI (g, 0.2f, 0, 0, 1, true);
		ScreenUtil.moveUI (g, appearfrom, interval, ScreenUtil.CURVEMODE_EASEOUT, false, 0, true,true);
		return g;
	}

	public override void HideAndDestroy(Vector2 hideto){
		ScreenUtil.moveUI (gameObject, hideto, interval, ScreenUtil.CURVEMODE_EASEIN, true, 0, false,true);
		// Destruction waits interval + 2 seconds, 2.7 with the default, so the 0.7 slide-out has
		// finished first.
		SimpleTimer.setTimer (interval + 2,new SimpleTimer.OnTimeIsComing(destroy));
	}

	public void OnClickUp(){
		// A button without a callback does nothing.
		if(UpDelegate != null) UpDelegate ();
	}

	public void OnClickBottom(){
		if(BottomDelegate != null) BottomDelegate ();
	}

	void destroy(){
		Destroy (gameObject);
	}

}
