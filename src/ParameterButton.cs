using UnityEngine;

public class ParameterButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Routes the NGUI button message to this object so pushedButton receives the click.
		GetComponent<UIButtonMessage> ().target = gameObject;
		GetComponent<UIButtonMessage> ().functionName = "pushedButton";
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void pushedButton () {
		// The GameObject name is the key that tells ParameterManager which parameter was pressed.
		ParameterManager.manager.onParameterPushed (gameObject.name);
	}
}
