using System;
using UnityEngine;

/// <summary>
/// Shakes the camera it is on: for the given time its position jitters within the shake width
/// around where the other camera scripts put it, then the callback runs. StopShake ends it at once
/// without the callback.
/// </summary>
public class ShakeCamera : MonoBehaviour {

	float remainingTime;
	float shakeWidth;
	Action onFinished;
	Vector3 offset = Vector3.zero;

	public void CatchShake(float time, float shakeWidth, Action callback) {
		this.remainingTime = time;
		this.shakeWidth = shakeWidth;
		this.onFinished = callback;
	}

	public void StopShake() {
		remainingTime = 0;
		onFinished = null;
		removeOffset();
	}

	void Update() {
		removeOffset();
	}

	void LateUpdate() {
		if(remainingTime <= 0) return;
		remainingTime -= Time.deltaTime;
		if(remainingTime <= 0) {
			Action callback = onFinished;
			onFinished = null;
			if(callback != null) callback();
			return;
		}
		Vector2 jitter = UnityEngine.Random.insideUnitCircle * shakeWidth;
		offset = new Vector3(jitter.x, jitter.y, 0);
		transform.position += offset;
	}

	void removeOffset() {
		transform.position -= offset;
		offset = Vector3.zero;
	}
}
