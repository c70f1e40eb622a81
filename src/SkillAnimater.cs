using UnityEngine;

public class SkillAnimater : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public static void useSkill(){
		// Turns off the main camera's CameraWork component.
		Camera.main.GetComponent<CameraWork>().enabled=false;
	}
}
