using UnityEngine;

public class TutorialArrow : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Spins about Y at 100 degrees per second of game time, so it pauses when timeScale is 0.
		transform.rotation = Quaternion.Euler(0, Time.time * 100, 90);
	}
}
