/*
 * Eases the camera toward a chosen anchor object: moveTo picks the anchor, and Update slerps the
 * rotation every frame and moves the position while focusing, firing the finish callback only on
 * arrival at the default anchor.
 */
using UnityEngine;

public class ORCamera : MonoBehaviour {

	public bool isFocusing = false;

	public GameObject moveTarget;

	public int TargetPosNum = 0;

	public GameObject cameraPosDefault;

	public GameObject[] cameraPos;

	public ORCameraDelegate FinishedMovingDel;

	public delegate void ORCameraDelegate();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (moveTarget == null) return;
		GetComponent<Transform> ().rotation = Quaternion.Slerp(GetComponent<Transform>().rotation, 
		    moveTarget.GetComponent<Transform>().rotation, 2.0f * Time.deltaTime );	

		if(!isFocusing) return;
		// Each frame closes 4.5 × deltaTime of the remaining gap (1/20 × 90), so the approach
		// slows as it nears.
		GetComponent<Transform>().position += ((moveTarget.GetComponent<Transform>().position - GetComponent<Transform>().position) 
			/ 20) * 90 * Time.deltaTime;

		if (Vector3.Distance (GetComponent<Transform> ().position, moveTarget.GetComponent<Transform> ().position) < 0.001f) {
			if(FinishedMovingDel != null && TargetPosNum == 0){
				FinishedMovingDel ();
			}
			isFocusing = false;
		}
	}

	public void moveTo(int posNumber,ORCameraDelegate finishedMovingDel=null){
		if (finishedMovingDel != null) {
			FinishedMovingDel = finishedMovingDel;
		}
		TargetPosNum = posNumber;
		// A number of 0 or less means the default anchor, and N ≥ 1 maps to cameraPos[N-1]; a null
		// callback leaves the previous one in place.
		if(posNumber < 1) moveTarget = cameraPosDefault;
		else moveTarget = cameraPos[posNumber-1];
		isFocusing = true;
	}

}
