/*
 * Shows a two-line title. The container fades in on start, and after 2.6 seconds it fades out over
 * half a second and is destroyed one second later; the delete flag makes this happen only once.
 */
using UnityEngine;

public class TutorialTitle : MonoBehaviour {
	public GameObject topText;
	public GameObject bottomText;
	public GameObject container;

	float time;

	static float INTERVAL = 2.6f;

	bool delete;

	void Start () {
		ScreenUtil.fadeUI (container, 0.4f, 0.0f, 0.0f, 1.0f, true);
		time = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.realtimeSinceStartup - time > INTERVAL && !delete) {
			print ("DELETE");
			delete = true;
			ScreenUtil.fadeUI (container, 0.5f, 0.0f, 1.0f, 0.0f, true);
			Destroy (container, 1);
		}
	}

	public void setText(string top, string bottom) {
		topText.GetComponent<UILabel> ().text = "" + top;
		bottomText.GetComponent<UILabel> ().text = "" + bottom;
	}
}
