/*
 * Animates a demonstration hand over the on-screen joystick found by the name "jog", alternating a
 * 1.3-second move phase with a 0.5-second rest in which the hand fades out. While moving, the hand
 * is offset from the joystick position along a horizontal, vertical or looping path, and the path
 * changes with each move phase unless moveToward holds it on the vertical one. Nothing happens
 * until an object named "jog" exists.
 */
using UnityEngine;

public class TutorialJoystick : MonoBehaviour {
	public GameObject hand;
	public GameObject range;
	public GameObject stick;

	float movingRadius;

	Vector3 zeroPoint;

	static float move = 1.3f;
	static float rest = 0.5f;

	float interval;
	float t;

	int count;

	int movePattern;

	GameObject jog;

	public bool moveToward;

	void Start () {
		Init ();
	}
	
	// Update is called once per frame
	void Update () {
		jog = GameObject.Find ("jog");
		if (jog == null) {
			return;
		}
		stick.GetComponent<UISprite> ().alpha = .75f;
		zeroPoint = jog.transform.localPosition;
		// Init starts with count 0 in a move phase, and each switch increments count, so odd
		// counts rest and even counts move using the next pattern.
		if (Time.realtimeSinceStartup - t > interval) {
			t = Time.realtimeSinceStartup;
			count ++;
			if (count % 2 == 0) { //Move
				movePattern ++;
				interval = move;
				ScreenUtil.fadeUI(hand,0.5f,0.0f,0.0f,1.0f,true);
			} else {//Rest
				interval = rest;
				ScreenUtil.fadeUI(hand,0.5f,0.0f,1.0f,0.0f,true);
			}
		}else {
			if (count % 2 == 0) {
				if(moveToward)
				{
					Move2();
				}else{
				switch (movePattern % 3) {
				case 0:
					Move1 ();
					break;
				case 1:
					Move2 ();
					break;
				case 2:
					Move3 ();
					break;
				}
				}
			} else {
				Rest ();
			}
		}

	}

	void Init() {
		t = Time.realtimeSinceStartup;
		count = 0;
		interval = move;

		movePattern = 0;

		movingRadius = range.GetComponent<UIWidget> ().width * .9f;
	}

	void Rest() {
		hand.transform.localPosition = hand.transform.localPosition;
	}

	void Move1() {//<->
		hand.transform.localPosition = zeroPoint + new Vector3 (Mathf.Sin (Time.realtimeSinceStartup *3) * movingRadius/2, 0, 0);
	}

	void Move2() {//=
		hand.transform.localPosition = zeroPoint + new Vector3 (0 , Mathf.Cos (Time.realtimeSinceStartup *3) * movingRadius/2,  0);
	}

	void Move3() {//OO
		hand.transform.localPosition = zeroPoint + new Vector3 (Mathf.Sin (Time.realtimeSinceStartup *3) * movingRadius/2*.7f, Mathf.Cos (Time.realtimeSinceStartup *4) * movingRadius/2*.3f,  0);
	}
}
