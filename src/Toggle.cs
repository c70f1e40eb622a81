/*
 * A slide switch: clicking sends functionName to target, or to itself when target is unset. With
 * automaticallyMove it also flips its value, moving the knob with ToggleAnimation and tinting the
 * background green for on, gray for off.
 */
using UnityEngine;

[AddComponentMenu("Target's function is called when clicked.")]
public class Toggle : MonoBehaviour 
{
	/// <summary>
	/// The target function will be passed 'GameObject' as the argument - the object the script is attached to.
	/// </summary>

	public enum Trigger
	{
		OnClick,
	}
	
	public GameObject target;
	
	public string functionName;

	public Trigger trigger;

	bool value = true;
	public bool initialValue = true;

	public GameObject toggleButton;

	public GameObject bg;

	public bool automaticallyMove;

	public bool Value{
		get{ return value;}
	}

	public static readonly float OFFSET_ON = -0.21f;
	public static readonly float OFFSET_OFF = 0.19f;

	void onClick(){
		Send ();
		// Send runs before the flip, so a receiver reading Value sees the old state; without
		// automaticallyMove the value never changes here.
		if (!automaticallyMove) {
			return;
		}
		if (value) {
			setValue (false);
		} else {
			setValue (true);
		}
	}

	public void setValue(bool arg){
		if (arg) {
			// On slides the knob from OFFSET_OFF to OFFSET_ON over 0.3 seconds; off runs the
			// reverse.
			ToggleAnimation.startAnimation (toggleButton,OFFSET_OFF, OFFSET_ON, 0.3f);
			bg.GetComponent<UISprite> ().color = Color.green;
		} else {
			ToggleAnimation.startAnimation (toggleButton,OFFSET_ON, OFFSET_OFF, 0.3f);
			bg.GetComponent<UISprite> ().color = Color.gray;
		}
		value = arg;
	}

	void Send ()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}

	// Use this for initialization
	void Start () {
		if (initialValue) {
			setValue (true);
		} else {
			setValue (false);
		}
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
