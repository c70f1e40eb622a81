/*
 * A one-field dialog whose submit button hands the typed text to a callback. Show fills the button
 * label, stores the callback and slides the dialog in from appearfrom; HideAndDestroy slides it
 * out and destroys it after interval + 2 seconds.
 */
using UnityEngine;

public class InputForm : ORDialog {

	public static float interval = 0.7f;

	public delegate void InputFormDelegate(string input);

	public InputFormDelegate SubmitDelegate;

	// Use this for initialization
	void Start () {
	   
	}
	
	// Update is called once per frame
	void Update () {

	}

	public static GameObject Show(GameObject prehab,string submit,Vector2 appearfrom,InputFormDelegate submitdel){
		GameObject g = (GameObject)Instantiate (prehab);
		g.GetComponent<UIWidget> ().alpha = 0;
		Player.findObject (g.transform, "LabelSubmit").GetComponent<UILabel> ().text = submit;

		g.GetComponent<InputForm> ().SubmitDelegate = submitdel;

		ScreenUtil.fadeUI (g, 0.2f, 0, 0, 1, true);
		ScreenUtil.moveUI (g, appearfrom, interval, ScreenUtil.CURVEMODE_EASEOUT, false, 0, true,true);
		return g;
	}

	public override void HideAndDestroy(Vector2 hideto){
		ScreenUtil.moveUI (gameObject, hideto, interval, ScreenUtil.CURVEMODE_EASEIN, true, 0, false,true);
		SimpleTimer.setTimer (interval + 2,new SimpleTimer.OnTimeIsComing(destroy));
	}

	public void OnClickSubmit(){
		// The text is read from the child named Input at click time, not stored earlier; without a
		// callback the click is ignored.
		if(SubmitDelegate != null) SubmitDelegate (Player.findObject (gameObject.transform, "Input").GetComponent<UIInput> ().value);
	}

	void destroy(){
		Destroy (gameObject);
	}

}
