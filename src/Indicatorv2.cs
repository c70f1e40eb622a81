/*
 * Shows or hides one of two tutorial highlights, each made of a frame sprite plus a bobbing
 * pointer, both fading over INDICATE_INTERVAL seconds. Indicate stores the type so that a later
 * Dismiss fades out the same pair, and Dismiss returns early until Indicate has created a pointer.
 */
using UnityEngine;
public class Indicatorv2 : MonoBehaviour {
	GameObject indicatorNow;
	int indicatingType;

	static float INDICATE_INTERVAL=0.5f; 
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public static Indicatorv2 Create(GameObject p){
		Indicatorv2 ind = p.AddComponent<Indicatorv2> ();
		return ind;
	}

	public void Indicate(int type){
		indicatingType = type;
		operation (type, true);
	}
	public void Dismiss(){
		if (indicatorNow == null) {
			return;
		}
		operation (indicatingType, false);
	}
	/// <summary>
	/// Type 0 pairs the fuel frame with a pointer at one anchor offset and type 1 pairs the map
	/// frame with another; any other type does nothing and leaves indicatorNow unchanged.
	/// </summary>
	void operation(int type, bool indicate){
		switch (type) {
		case 0:
			if (indicate) {
				TutorialFrame.FadeIn (TutorialFrame.FRAMES.INDICATE_FUEL, INDICATE_INTERVAL, 0.0f, 1.0f);
				indicatorNow = TutorialIndicator.FadeIn (new Vector2 (-0.13f, 0.15f), new Vector2 (0, 0.1f), 0.1f, INDICATE_INTERVAL, 0.0f, 1.0f);
			} else {
				TutorialFrame.Dismiss (INDICATE_INTERVAL, 0.0f);
				indicatorNow.GetComponent<TutorialIndicator>().Dismiss(INDICATE_INTERVAL, 0.0f);
			}
			break;
		case 1:
			if (indicate) {
				TutorialFrame.FadeIn (TutorialFrame.FRAMES.INDICATE_MAP, INDICATE_INTERVAL, 0.0f, 1.0f);
				indicatorNow = TutorialIndicator.FadeIn (new Vector2 (0.35f, -0.18f), new Vector2 (0, 0.1f), 0.1f, INDICATE_INTERVAL, 0.0f, 1.0f);
			} else {
				TutorialFrame.Dismiss (INDICATE_INTERVAL, 0.0f);
				indicatorNow.GetComponent<TutorialIndicator>().Dismiss(INDICATE_INTERVAL, 0.0f);
			}
			break;
		}
	}
}
