/*
 * Pools sound effects as scene objects named "SE_<id>_<index>", each holding an AudioSource loaded
 * from Resources/sounds. Registering an id creates maxNum objects, so up to maxNum plays of that
 * sound can overlap.
 */
using UnityEngine;

public class SEManager : MonoBehaviour {

	public SEManager () {
	}

	public static void resisterSE (string soundName,int SoundId,int maxNum) {
		// Only index 0 is checked to detect an id that was already registered.
		if (GameObject.Find ("SE_" + SoundId + "_0") != null) {
			Debug.LogWarning("duplicate sound ID (" + SoundId + ")");
			return;
		}
		for(int i  = 0; i < maxNum; i ++){

			GameObject obj = new GameObject();
			obj.name = "SE_" + SoundId + "_" + i;
			// オーディオソースを追加
			AudioSource source = obj.AddComponent<AudioSource>();
			source.clip = (AudioClip)Resources.Load("sounds/"+soundName);
			source.playOnAwake = false;
			source.Stop();
		}
	}
	
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public static void playSE(int SoundId){
		// The scan runs from index 0 until Find returns nothing and plays the first idle source.
		// If maxNum was 0, or all sources are busy, the warning is logged.
		for(int i  = 0; GameObject.Find ("SE_" + SoundId + "_" + i); i ++){
			GameObject obj =GameObject.Find ("SE_" + SoundId + "_" + i) ;
			if(!obj.GetComponent<AudioSource>().isPlaying){
				obj.GetComponent<AudioSource>().Play();
				return;
			}
		}
		Debug.LogWarning("there is no enough SE-object ID (" + SoundId + ")");
	}
}
