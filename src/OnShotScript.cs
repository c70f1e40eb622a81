using UnityEngine;

public class OnShotScript : MonoBehaviour {
	float time;
	AudioSource s;
	// Use this for initialization
	void Start () {
		time = Time.time;
		s = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Without an AudioSource the object lives about 5 seconds; with one it is removed once
		// playback stops.
		if(s == null){
			if(time + 5f < Time.time){
				Destroy(gameObject);
			}
		}else if(!s.isPlaying){
			Destroy(gameObject);
		}
	}
}
