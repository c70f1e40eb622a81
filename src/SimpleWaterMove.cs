using UnityEngine;

public class SimpleWaterMove : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Follows the camera with the water fixed at a height of -20.
		transform.position = Camera.main.transform.position.Y(-20.0F);
	}
}
