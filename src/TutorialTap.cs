/*
 * Loops a tap hint: every 1.1 seconds the hand fades and scales in again, while the tap sprite
 * swings sideways around the balloon by up to one twenty-fourth of its own width on each side.
 */
using UnityEngine;

public class TutorialTap : MonoBehaviour {
	public GameObject hand;
	public GameObject baloon;
	public GameObject tap;

	static float INTERVAL_HAND = 1.1f;

	float time;

	float movingRadius;

	Vector3 zeroPoint;

	void Start () {
		Init ();
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.realtimeSinceStartup - time > INTERVAL_HAND) {
			time = Time.realtimeSinceStartup;
			ScreenUtil.fadeUI(hand,0.6f,0.0f,0.0f,1.0f,true);
			ScaleAnimation.startAnimation(hand, 0.5f, 0.4f, 0.0f);
		} else {

		}

		zeroPoint = baloon.transform.localPosition;
		tap.transform.localPosition = zeroPoint + new Vector3 (Mathf.Sin (Time.realtimeSinceStartup *8) * movingRadius/2, 0, 0);
	}

	void Init() {
		time = Time.realtimeSinceStartup;
		movingRadius = tap.GetComponent<UISprite> ().width	/12;
	}
}
