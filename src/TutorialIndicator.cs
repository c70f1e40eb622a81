/*
 * Spawns an anchored pointer prefab that fades in and then oscillates between its start offset and
 * the start plus maxMove while it exists. Dismiss fades it from its current alpha to zero and
 * destroys it once the interval and delay have passed.
 */
using UnityEngine;
using System.Collections;

public class TutorialIndicator : MonoBehaviour {
	float speed;
	Vector2 maxMove;
	Vector2 originalPos;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public static GameObject FadeIn(Vector2 relPos, Vector2 maxmove, float speed, float interval, float delay, float alpha = 1.0f){
		GameObject resourceObject = (GameObject)Resources.Load("Tutorial/tutorialIndicator");
		GameObject frameobj = (GameObject)Instantiate(resourceObject);
		frameobj.GetComponent<UIAnchor> ().relativeOffset = relPos;
		frameobj.GetComponent<TutorialIndicator>().Initialize(speed, relPos, maxmove);
		ScreenUtil.fadeUI (frameobj, interval, delay, 0.0f, alpha, true);
		return frameobj;
	}
	
	public void Dismiss(float interval, float delay){
		if (gameObject == null) {
			return;				
		}
		float alpha = gameObject.GetComponent<UIWidget> ().alpha;
		
		ScreenUtil.fadeUI (gameObject, interval, delay, alpha, 0.0f, true);
		SimpleTimer.setTimer(interval + delay, delegate {
			Destroy(gameObject);
		});
	}
	public void Initialize(float spd, Vector2 originalpos, Vector2 maxmove){
		speed = spd;
		maxMove = maxmove;
		originalPos = originalpos;
		StartCoroutine (move ());
	}

	/// <summary>
	/// Adds speed to the phase once per frame, so the motion rate depends on frame rate. Because
	/// |cos| runs from 1 to 0 and back, with speed 0.1 the pointer reaches its start offset after
	/// about 16 frames (pi/2 divided by 0.1).
	/// </summary>
	IEnumerator move(){
		float now = 0;
		for (;;) {
			now += speed;
			float movescale = Mathf.Abs(Mathf.Cos(now));
			GetComponent<UIAnchor>().relativeOffset = new Vector2(originalPos.x + maxMove.x * movescale, originalPos.y + maxMove.y * movescale);
			yield return null;
		}
	}
}
