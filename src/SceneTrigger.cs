/*
 * Holds one boolean flag per Trig value, keyed by "t_" plus the value's name. damageTo sets the
 * flags, and the functions from IsTriggered consume them, so each setting is observed at most
 * once.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneTrigger : MonoBehaviour {

	public enum Trig {
		Damage,
		BreakRightToe,
		BreakLeftToe,
		Kill,
	}

	private Dictionary<string, bool> trig;

	// Use this for initialization
	void Start () {
		trig = new Dictionary<string, bool> ();
	}

	/// <summary>
	/// The returned function returns true once and clears the flag. Before Start runs, it returns
	/// false.
	/// </summary>
	public StateObserver.ObserveFunc IsTriggered(Trig t) {
		return () => {

			if(trig == null) {
				return false;
			}

			string s = trig2string (t);
			if (!trig.ContainsKey (s)) {
				return false;
			}

			if (trig [s]) {
				Debug.Log ("Trigger Disabled");
				disableTrigger (t);
				return true;
			}

			return false;
		};
	}

	/// <summary>
	/// Setting an already-set flag only logs a warning, so two sets before a poll are seen once.
	/// </summary>
	public void SetTrigger(Trig t) {
		string s = trig2string (t);
		if (trig.ContainsKey (s) && trig [s]) {
			Debug.LogWarning ("Already Triggered");
		}
		enableTrigger (t);
	}

	private void enableTrigger(Trig t) {
		string s = trig2string (t);
		if (trig.ContainsKey (s)) {
			trig [s] = true;
		} else {
			trig.Add (s, true);
		}
	}

	private void disableTrigger(Trig t) {
		string s = trig2string (t);
		if (trig.ContainsKey (s)) {
			trig [s] = false;
		}
	}

	private string trig2string(Trig t) {
		return "t_" + t;
	}
}
