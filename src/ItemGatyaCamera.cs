/*
 * Drives a bloom-enabled camera that can face origin each frame and ease toward a point near a
 * target. CloseTo only stores the target, offset and divisor; Update does the movement until
 * StopClose clears the flag. StartBloom, StopBloom and Shake hand timed changes to CyclicTimer
 * callbacks.
 */
using UnityEngine;
using System;

public class ItemGatyaCamera : MonoBehaviour {
	public Transform origin;

	public bool isLookingAtOrigin = true;

	bool isCloseTo = false;
	GameObject targetCloseTo;
	Vector2 targetOffset;
	float divitionNum; // smaller is closer
	// Use this for initialization
	void Start () {
		GetComponent<FastBloom> ().enabled = true;
	}
	// Update is called once per frame
	void Update () {
		if (isLookingAtOrigin) {
			transform.LookAt (origin.transform);
		} 

		if(isCloseTo) {
			_CloseTo (targetCloseTo, divitionNum);
		}
	}

	public void SetPositionTo(GameObject target) {
		transform.position = target.transform.position;
	}


	// offset.xは半径、offset.yは高さ
	public void CloseTo (GameObject target, Vector2 offset, float divitionNum) {
		isCloseTo = true;
		targetCloseTo = target;
		this.divitionNum = divitionNum;
		targetOffset = offset;
	}


	public void StopClose () {
		isCloseTo = false;
	}


	public void StartBloom(float interval) {
		
		FastBloom fb = GetComponent<FastBloom> ();
		CyclicTimer.setCyclicTimer (interval, (t)=> {
			// The threshold falls from 1.5 toward 0 as t nears interval, 0.75 halfway; StopBloom
			// runs the reverse.
			var rate = t / interval;
			fb.threshhold = 1.5f - rate * 1.5f;
		},0f);
	}

	public void StopBloom(float interval = 1f) {

		FastBloom fb = GetComponent<FastBloom> ();
		CyclicTimer.setCyclicTimer (interval, (t)=> {
			var rate = t / interval;
			fb.threshhold = rate * 1.5f;
		},0f);
	}

	public void Shake(float duration) {

		Func<float, Func<float, float>> getFunction = (max) => {
			return	(current) =>  {
				// One sine period per max seconds, so the camera's y swings up to 1 unit above and
				// below firstY within duration.
				return Mathf.Sin (2 * Mathf.PI / max * current);
			};
		};

		float degree = 1f;
		float firstY = transform.position.y;

		CyclicTimer.setCyclicTimer (duration, (nowTime) => {
			float sin = getFunction (duration) (nowTime);
			
				float afterY = firstY + degree * sin;

				transform.position = new Vector3 (transform.position.x, afterY,transform.position.z);
			
		},0f);
	}

	/// <summary>
	/// The goal lies offset.x from the target along the current target-to-camera direction, at the
	/// target's height plus offset.y; each frame covers 1/divitionNum of the gap, so 4 closes a
	/// quarter per frame and 1 jumps straight there.
	/// </summary>
	void _CloseTo(GameObject target, float divitionNum) {

		Vector3 dirVector = (transform.position - target.transform.position).normalized;
		Vector3 donimantdir = dirVector * targetOffset.x + target.transform.position;

		float heiht = target.transform.position.y + targetOffset.y;
		Vector3 ideal = new Vector3 (donimantdir.x, heiht, donimantdir.z);

		Vector3 vector = (ideal - transform.position);
		transform.position += 1f / divitionNum * vector;

	
	}
}
