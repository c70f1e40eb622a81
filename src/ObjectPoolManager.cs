/*
 * Destroys its own game object at Awake, so it never persists.
 */
using UnityEngine;

public class ObjectPoolManager : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		Destroy(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
