/*
 * Plays named sounds on one object and mirrors every Play and StopBGM call to other clients
 * through MMOObject RPCs. AttachSoundSync must run first, because it creates the Sounds child and
 * the lookup table. Each clip then needs Register before it can be played. Only one looping clip
 * is tracked as background music, and starting another stops the previous one.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundSync : MMORPCReceiver {

	private Dictionary<string , GameObject> sounds;
	private GameObject root;
	private string rootPath;

	private AudioSource nowBGM;
	public bool isBGMPlaying{
		get{
			if(nowBGM == null){
				 return false;
			}
			return nowBGM.isPlaying;
		}
	}



	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// ResourcesRootPath is prefixed to every clip name when Register loads it; for example, root
	/// Sounds/ and name hit load Sounds/hit.
	/// </summary>
	public static SoundSync AttachSoundSync(GameObject g , string ResourcesRootPath = ""){
		SoundSync sy = g.AddComponent<SoundSync> ();
		sy. mmoObject = g.GetComponent<MMOObject> ();
		sy.sounds = new Dictionary<string, GameObject> ();

		sy.root = new GameObject ();
		sy.root.name = "Sounds";

		sy.root.transform.parent = sy.gameObject.transform;
		sy.rootPath = ResourcesRootPath;
		sy.root.transform.position = sy.root.transform.parent.position;

		return sy;
	}

	public void Register(string clipName){
		GameObject container = new GameObject ();
		container.name = clipName;

		sounds.Add (clipName, container);
		container.transform.parent = root.transform;
		container.transform.position = container.transform.parent.position;

		AudioSource source  = container.AddComponent<AudioSource>();

		source.clip = (AudioClip)Resources.Load (rootPath + clipName);
		source.playOnAwake=false;
	}

	public void Play(string clipName , bool isLoopBGM=false){
		// Asking again for the BGM that is already looping does nothing, so the clip is neither
		// restarted nor sent as an RPC.
		if (nowBGM != null && nowBGM.clip.name == clipName && nowBGM.isPlaying && isLoopBGM) {
			return;
		}


		// Without an MMOObject the sound plays only locally.
		if (mmoObject != null) {
			mmoObject.RPC ("PlaySoundFromRPC", new string[]{clipName , ScreenUtil.stringFromBool(isLoopBGM)});
		}
		_Play(clipName,isLoopBGM);
	}
	public void StopBGM(){
		if (mmoObject != null) {
			// An empty clip name with the BGM flag set only stops the current BGM, here and on
			// every receiver.
			mmoObject.RPC ("PlaySoundFromRPC", new string[]{string.Empty , ScreenUtil.stringFromBool(true)});
		}
		_Play(string.Empty,true);

	}
	/// <summary>
	/// RPC target: arguments arrive as strings, so the flag is turned back into a bool with
	/// ScreenUtil.boolFromString.
	/// </summary>
	public void PlaySoundFromRPC ( string clipName,string isLoopBGM) {
		bool isBGM = ScreenUtil.boolFromString (isLoopBGM); 
		_Play (clipName,isBGM);
	}
	private void _Play(string clipName,bool isLoopBGM){

		// Every non-empty clip is played once here; a BGM clip is then set to loop and played
		// again as nowBGM.
		if (clipName != string.Empty)
						sounds [clipName].GetComponent<AudioSource> ().Play ();

		if (isLoopBGM) {
			// StopBGM
			if(nowBGM != null){
				nowBGM.Stop();
				nowBGM.loop=false;
				nowBGM=null;
			}

			// Play new one

			if(clipName != string.Empty){
				sounds [clipName].GetComponent<AudioSource> ().loop = true;
				nowBGM = sounds [clipName].GetComponent<AudioSource> ();
				nowBGM.Play();
			}
		}
	}

}
