/*
 * Keeps a list of player-info objects with no duplicates and reports whether all of them are
 * ready. Update drops destroyed entries each frame, and AddPI refuses objects without an
 * ORPlayerInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class ORPlayerInfoManager : MonoBehaviour {
	private List<GameObject> orpinfos;

	// Use this for initialization
	void Start () {
		orpinfos = new List<GameObject> ();
	}
	
	// Update is called once per frame
	void Update () {
	
		//remove nulls
		orpinfos.RemoveAll(g => g == null);
	}

	public bool AddPI(GameObject orplayerinfo){
		if(orplayerinfo.GetComponent<ORPlayerInfo>() == null || orpinfos.Contains(orplayerinfo)) {
			return false;
		}
		
		orpinfos.Add (orplayerinfo);
		return true;
	}

	public bool IsAllReady() {
		int numOfInfo = orpinfos.Count;
		int result = 0;
		foreach(GameObject g in orpinfos) {
			ORPlayerInfo orpi = g.GetComponent<ORPlayerInfo>();
			if(orpi.IsReady) {
				result ++;
			}
		}
		
		// With an empty list both counts are zero, so this returns true.
		if(numOfInfo == result) {
			return true;
		}
		return false;
	}



}
