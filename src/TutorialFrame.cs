/*
 * Loads the tutorial frame prefab, sets its sprite from the frame type and fades it in, keeping
 * the newest one in the static frameNow for the static Dismiss to fade out and destroy. A second
 * FadeIn only logs a warning and replaces the reference.
 */
using UnityEngine;

public class TutorialFrame : MonoBehaviour {

	public enum FRAMES{
		INDICATE_FUEL,
		INDICATE_MAP
		
	}
	
	/// <summary>
	/// Indexed by the FRAMES value cast to int, so its order must match the enum.
	/// </summary>
	static string[] FRAME_IMAGE_NAME = new string[]{"indicate_fuel","indicate_map"};
	
	public static GameObject frameNow;
	
	FRAMES frameType;
	
	
	static SimpleTimer.OnTimeIsComing timerCallback;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public static GameObject FadeIn(FRAMES frame, float interval, float delay, float alpha = 1.0f){
		if(frameNow!=null)
		{
			Debug.LogWarning("TutorialFrame called twice!");
		}
		GameObject resourceObject = (GameObject)Resources.Load("Tutorial/tutorialFrame");
		GameObject frameobj = (GameObject)Instantiate(resourceObject);
		frameobj.GetComponent<TutorialFrame>().Initialize(frame);
		frameobj.GetComponent<UISprite>().spriteName = FRAME_IMAGE_NAME[(int)frame];
		frameNow = frameobj;
		ScreenUtil.fadeUI (frameobj, interval, delay, 0.0f, alpha, true);
		return frameobj;
	}
	
	
	public static void Dismiss(float interval, float delay){
		if (frameNow == null) {
			return;				
		}
		float alpha = frameNow.GetComponent<UIWidget> ().alpha;
		// Captured locally so the timer destroys this frame even if a later FadeIn replaces
		// frameNow before the timer fires.
		GameObject dismissing = frameNow;
		
		ScreenUtil.fadeUI (frameNow, interval, delay, alpha, 0.0f, true);
		SimpleTimer.setTimer(interval + delay, delegate {
			Destroy(dismissing);
		});
	}
	
	public void Initialize(FRAMES frame){
		frameType = frame;
	}
}
