/*
 * Keeps the clouds trailing the main camera, closing the gap by gap times 0.3 times frame time;
 * Init snaps them onto it.
 */
using UnityEngine;

public class CloudScript : MonoBehaviour {
	public static CloudScript instance;

	void Awake () {
		instance = this;
	}
	public void Init () {
		transform.position = Camera.main.transform.position;
	}

	void Update () {
		transform.position += (Camera.main.transform.position - transform.position) * Time.deltaTime * 0.3f;
	}
	

}
