/*
 * Adds the goal to the radar in yellow once, on the first frame a radar manager exists.
 */
using UnityEngine;

public class GoalObject : MonoBehaviour {
	
	
	bool mapAdded;
	
	void Start () {
		mapAdded = false;
	}
	
	void Update () {
		if(RaderManager.manager != null && !mapAdded){
			RaderManager.manager.addTarget(gameObject,Color.yellow,30);
			
			mapAdded = true;
		}

	}
}
