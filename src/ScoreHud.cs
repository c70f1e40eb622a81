/*
 * Spawns a floating score label that tracks a point 2 units above a world target and destroys
 * itself 0.7 s after creation.
 */
using UnityEngine;

public class ScoreHud : MonoBehaviour {
	public float time;
	private Transform target;
	private Vector3 offset;

	public static void setScoreHud(GameObject prehab, int score, Transform target) {
		GameObject newHud = (GameObject) Instantiate(prehab);
		ScoreHud hud = newHud.AddComponent<ScoreHud>();
		newHud.GetComponent<UILabel>().text = string.Empty + score;
		hud.time = Time.time;
		hud.target = target;
		hud.offset = new Vector3(0,2,0);
		// Calling Update right away places the label before its first rendered frame.
		hud.Update();
	}
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update () {
		// Each frame the world point goes to screen coordinates and then to the ratio the anchor
		// expects.
		GetComponent<UIAnchor>().relativeOffset = FingerManager.ScreenPoint2Ratio(Camera.main.WorldToScreenPoint(target.position + offset));
		if(Time.time - time > 0.7f) {
			Destroy(gameObject);
		}
	}
}
