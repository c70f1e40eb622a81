/*
 * Runs scripted tutorial steps through subtitles. SetPoint places a waypoint prefab with a green
 * radar marker, and tutorialNext removes both and plays the stored next subtitle. tutorialListener
 * compares incoming strings with those registered by SetListener and SetInterrupt. A listener
 * match plays its label once, while an interrupt match plays the interrupt subtitle and then
 * resumes the one it cut off.
 */
using UnityEngine;

public class TutorialPointerManager : MonoBehaviour {

	public Transform[] pointers;
	public GameObject pointerPrehab;

	public RadarObject nowMarker;

	public static TutorialPointerManager manager;

	public string nextLabel;

	public string nowListener;
	public string nowListenerLabel;

	public string nowInterrupt;

	// Use this for initialization
	void Start () {
		manager = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetPoint(int type, string nextlabel){
		GameObject nextroad = (GameObject)GameObject.Instantiate (pointerPrehab, pointers [type].position, pointers [type].rotation);
		nextroad.name = "tutorial";

		nowMarker = RaderManager.manager.addTarget (nextroad, Color.green, 30);
		nextLabel = nextlabel;
	}
	public void tutorialNext(){
		nowMarker.delete ();
		Destroy (GameObject.Find ("tutorial"));
		SubtitleManager.playSubtitle (nextLabel, 0, true, null,0);
	}

	public void SetListener(string listener, string labelname = null){
		nowListener = listener;
		if (labelname == null) {
			labelname = listener;
		}
		nowListenerLabel = labelname;
		}

	public void SetInterrupt(string listener){
		nowInterrupt = listener;
	}

	public bool tutorialListener(string str){
		if (str.Equals (nowListener)) {
			SubtitleManager.playSubtitle (nowListenerLabel, 0, true, null, 0);
			nowListener = string.Empty;
			return true;
		} else if(str.Equals(nowInterrupt)){
			// A resume index of -1 means there is nothing to resume, either because reading the
			// playing subtitle threw or because it was already on its last script. Otherwise
			// playback resumes at the next script, so a subtitle interrupted at script 2 of 5
			// resumes at script 3.
			int interruptedIndex = 0;
			string interrupted = string.Empty;
			try{
				Debug.Log ("[INTERRUPT] INDEX = " + SubtitleManager.playingSubtitle.subtitleIndex);
				interruptedIndex = SubtitleManager.playingSubtitle.subtitleIndex;
				interrupted = SubtitleManager.playingSubtitle.selectedSubTitles.label;
				if(interruptedIndex == SubtitleManager.playingSubtitle.selectedSubTitles.scripts.Count-1){
					interruptedIndex = -1;
				}
			}catch{
				Debug.Log("[INTERRUPT] NO INTERRUPTION.");
				interruptedIndex = -1;
			}
			SubtitleManager.playSubtitle (nowInterrupt, 0, true, delegate {
				if(interruptedIndex != -1)
					SubtitleManager.playSubtitle (interrupted, 3, true,null, interruptedIndex + 1);
			},0);
			nowInterrupt = string.Empty;
			return true;

		}
		return false;
	}
}
