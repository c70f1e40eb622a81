using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One-shot timers, each a root object named "timer" of the scene it was set in, so it ends with that
/// scene; destroying that object cancels it (ItemGatyaManager's skip does so). Delays are counted in real time, so a callback
/// still fires while Time.timeScale is 0 (the tutorial's halt and the pause dialogs wait on it).
/// </summary>
public class SimpleTimer : MonoBehaviour {

	public delegate void OnTimeIsComing();

	static List<SimpleTimer> timers = new List<SimpleTimer>();

	float fireTime;
	OnTimeIsComing callback;

	public static void setTimer(float delay, OnTimeIsComing callback) {
		add<SimpleTimer>(delay, callback);
	}

	protected static T add<T>(float delay, OnTimeIsComing callback) where T : SimpleTimer {
		T timer = new GameObject("timer").AddComponent<T>();
		timer.fireTime = timer.now() + delay;
		timer.callback = callback;
		timers.Add(timer);
		return timer;
	}

	/// <summary>
	/// Cancels every pending timer of this callback; a method group matches by target and method.
	/// </summary>
	public static void dismissTimer(OnTimeIsComing callback) {
		foreach (SimpleTimer timer in timers.FindAll(t => t.callback == callback)) {
			timer.stop();
		}
	}

	protected virtual float now() {
		return Time.realtimeSinceStartup;
	}

	protected void Update() {
		if (callback != null && now() >= fireTime) {
			OnTimeIsComing due = callback;
			stop();
			due();
		}
	}

	void stop() {
		timers.Remove(this);
		callback = null;
		Destroy(gameObject);
	}

	protected void OnDestroy() {
		timers.Remove(this);
	}
}
