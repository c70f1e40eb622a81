/*
 * Animates a tutorial hand around a mark. A 1.3 s motion phase, in which the hand fades in and
 * traces one of three patterns, alternates with a 0.5 s rest in which it fades out. Timing uses
 * realtimeSinceStartup, so the animation keeps running when the time scale is 0.
 */
using UnityEngine;
using Tutorialv2;

public class TurorialMove : MonoBehaviour {
	public GameObject hand;
	public GameObject mark;
	float movingRadius;
	Vector3 zeroPoint;
	static float move = 1.3f;
	static float rest = 0.5f;
	float interval;//点滅の周期
	float t;
	int count;
	int movePattern;

	void Start() {
		Init ();
	}


	void Update() {
		zeroPoint = mark.transform.localPosition;
		// Even counts are motion phases, and movePattern advances at each one. Start runs Move1
		// for 1.3 s; count 1 rests for 0.5 s; count 2 switches to Move2.
		if (Time.realtimeSinceStartup - t > interval){
			t = Time.realtimeSinceStartup;
			count ++;
			if(count % 2 == 0){
				movePattern++;
				interval = move;
				ScreenUtil.fadeUI(hand, 0.5f, 0, 0f, 1f, true);
			}else{
				interval = rest;
				ScreenUtil.fadeUI(hand, 0.5f, 0, 1f, 0f, true);
			}

		}else if (count % 2 == 0) {
			switch (movePattern % 3) {
			case 0:
				Move1();
				break;
			case 1:
				Move2();
				break;
			case 2:
				Move3();
				break;
			default:
				break;
			}
		}else {
			Rest();
		}
	}

	void Init(){
		t = Time.realtimeSinceStartup;
		count = 0;
		interval = move;
		movePattern = 0;
		// A mark 100 wide gives a radius of 90, so Move1 swings ±45.
		movingRadius = mark.GetComponent<UISprite>().width * 0.9f;
	}

	void Rest(){
		hand.transform.localPosition = hand.transform.localPosition;
	}

	void Move1(){
		hand.transform.localPosition = zeroPoint + new Vector3(Mathf.Sin(Time.realtimeSinceStartup * 3) * movingRadius / 2, 0, 0);
	}

	void Move2(){
		hand.transform.localPosition = zeroPoint + new Vector3(0, Mathf.Cos(Time.realtimeSinceStartup * 3) * movingRadius / 2, 0);
	}

	void Move3(){
		// Different frequencies on x and y, with narrower amplitudes, trace a looping path instead
		// of a line.
		hand.transform.localPosition = zeroPoint + new Vector3(Mathf.Sin (Time.realtimeSinceStartup * 3) * movingRadius / 2 * 0.7f, Mathf.Cos (Time.realtimeSinceStartup * 4) * movingRadius / 2 * 0.3f, 0);
	}

}
