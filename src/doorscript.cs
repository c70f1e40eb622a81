/*
 * Spins the object about the vertical axis, one full turn every five seconds.
 */
using UnityEngine;

public class doorscript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.rotation = Quaternion.Euler (0f, 360f * (Time.time - (int)Time.time/5 * 5) / 5f ,0f);
	}
}
