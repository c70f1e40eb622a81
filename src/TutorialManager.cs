/*
 * Starts the tutorial. Start covers the screen with a black overlay, hides the radar and plays the
 * "opening" subtitle. When that subtitle finishes, openingDone shows the radar and fades the
 * overlay out. It then plays "opening_2", spawns a marker at tutorial_pos_1 and registers it on
 * the radar in green.
 */
using System.Collections.Generic;
using UnityEngine;
using GAuth;

public class TutorialManager : MonoBehaviour{
	
	public GameObject black_out;
	public static TutorialManager manager;
	private Transform tutorial_pos_1;
	private Transform tutorial_pos_2;
	public GameObject tutorialMarkerPrehab;

	private RadarObject tutorialMarker;

	public static string[] tutorials = {	"tutorial_1",
											"tutorial_2",
											"kyojin_grab",
											"kyojin_near",
											"kyojin_lock",
											"kyojin_red",
											"kyojin_knee",
											"kyojin_neck",
											"kyojin_attack"};

	private List<string> playDone;

	// Use this for initialization
	void Start (){
		GameObject blackOut = (GameObject)Instantiate(black_out);
		// The name lets openingDone find this overlay again to fade it.
		blackOut.name = "tutorial_black_out";

		SubtitleManager.playSubtitle("opening", 2.0f, true, openingDone);

		tutorial_pos_1 = GameObject.Find("tutorial_pos_1").transform;
		tutorial_pos_2 = GameObject.Find("tutorial_pos_2").transform;

		playDone = new List<string>();

		manager = this;
		// The radar stays invisible until openingDone sets its alpha back to 1.
		GameObject.Find("RADAR 1").GetComponent<UIWidget>().alpha = 0;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void openingDone(){
		GameObject.Find("RADAR 1").GetComponent<UIWidget>().alpha = 1;
		ScreenUtil.fadeUI(GameObject.Find("tutorial_black_out"), 1,0,1,0,true);
		SubtitleManager.playSubtitle("opening_2");
		GameObject marker = (GameObject)Instantiate(tutorialMarkerPrehab, tutorial_pos_1.position, tutorial_pos_1.rotation);
		marker.name = "tutorial";
		// The radar entry is kept in tutorialMarker.
		tutorialMarker = RaderManager.manager.addTarget(marker, Color.green, 30);
	}


}
