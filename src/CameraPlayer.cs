/*
 * Pans the main camera over the X/Z plane by a fixed 0.2-unit step per frame while arrow keys are
 * held, keeping it aimed straight down.
 */
using UnityEngine;

public class CameraPlayer : MonoBehaviour 
{

	private GameObject camera;
	private float move = 0.2f;

	void Start () 
	{
		this.camera = Camera.main.gameObject;
	}
	
	void Update ()
	{
		if (Input.GetKey ("left"))
		{
			camera.transform.position -= new Vector3 (move, 0, 0);
		}
		if (Input.GetKey ("right"))
		{
			camera.transform.position += new Vector3 (move, 0, 0);
		}
		if (Input.GetKey ("up"))
		{
			camera.transform.position += new Vector3 (0, 0, move);
		}
		if (Input.GetKey ("down"))
		{
			camera.transform.position -= new Vector3 (0, 0, move);
		}

		// The look target is always directly below the camera, so the view stays top-down.
		camera.transform.LookAt (camera.transform.position - new Vector3 (0, 10.0f, 0));

    }
}
