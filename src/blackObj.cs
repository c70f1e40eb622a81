using UnityEngine;

public class blackObj : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Tap on the dark overlay skips to the next subtitle step, if one is playing.
	/// </summary>
	void OnClickBlack(){
		GameObject sub = GameObject.Find ("SubtitleManager");
		if(sub != null){
			sub.GetComponent<SubtitleManager>().forceNext();
		}
	}
}
