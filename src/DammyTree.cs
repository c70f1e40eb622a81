/*
 * Keeps a ring of up to 600 billboard trees between 2000 and 4000 units from the camera.
 * Initialize spawns the full set and starts a coroutine. On alternating frames, that coroutine
 * adds one tree while below the count, then removes every tree outside the ring. Start must run
 * before Initialize, since it creates the list and the parent object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class DammyTree : MonoBehaviour {

	public const int dammy_num = 600;
	public const float TREE_HEIGHT = 150f;
	private ListX<GameObject> dammy;

	public static DammyTree instance;
	
	
	Transform parent;
	float DISTANCE_MIN = 2000f;
	float DISTANCE_MAX = 4000f;
	
	void Start () {
		dammy = new ListX<GameObject>();
		instance = this;
		parent = ( new GameObject () ).transform;
		parent.gameObject.name = "Dammies";
		parent.transform.parent = this.transform;
		parent.gameObject.isStatic = true;
	}

	public void Initialize () {

		for (int i = 0; i < dammy_num; i++) {
			AddTree();
		}

		StartCoroutine(Check());
	}

	System.Collections.IEnumerator Check() {
		Debug.Log("[DammyTree] start Checking..");
		while(true) {
			yield return null;
			if(dammy.Count < dammy_num) {
				AddTree();
			}
			
			yield return null;
			dammy.RemoveAll(d =>{
				float dist = (d.transform.position - Camera.main.transform.position).magnitude;
				if( dist > DISTANCE_MAX || dist < DISTANCE_MIN ){
					Destroy(d);
					return true;
				}
				return false;
			});
		}
	}

	void AddTree(){
		// Radius is uniform in [2000, 4000]; Random.value 0.25 gives 2500.
		var dist = (DISTANCE_MAX - DISTANCE_MIN) * UnityEngine.Random.value + DISTANCE_MIN;
		var angle = Mathf.PI * 2f * UnityEngine.Random.value;
		GameObject o = (GameObject) Instantiate ((Resources.Load("Outdoor/dammy") as GameObject), 
		                                    				MapManager.manager.GetMeshPosition(Camera.main.transform.position + new Vector3(dist * Mathf.Sin(angle),0,dist * Mathf.Cos(angle))) + Vector3.up * TREE_HEIGHT,
			                                                Quaternion.identity);
		o.transform.LookAt (Camera.main.transform.position);
		// Keeps only the yaw from LookAt and sets X to 90, so the quad turns toward the camera
		// around the vertical axis.
		o.transform.rotation = Quaternion.Euler (90, o.transform.rotation.eulerAngles.y, 0);
		o.isStatic = true;
		o.transform.parent = parent;
		
		dammy.Add(o);
		
	}
}
