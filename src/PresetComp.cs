/*
 * Places a preset entry by its numeric GameObject name and wires its button to report that index
 * to PresetManager. For example, the name "2" gives a y offset of -(0.07 + 0.05 × 2) = -0.17. The
 * name must parse as an int.
 */
using UnityEngine;

public class PresetComp : MonoBehaviour {
	public static float Y_OFFSET = 0.05f;
	public static float Y_STARTPOS = 0.07f;

	void Start () {
		ScreenUtil.moveUI(this.gameObject, new Vector2(0 ,-Y_STARTPOS - Y_OFFSET * int.Parse(gameObject.name)), 0, ScreenUtil.CURVEMODE_NONE, false, 0, false, true);
		GetComponent<UIButtonMessage>().target = gameObject;
		GetComponent<UIButtonMessage>().functionName = "OnClickComp";
	}

	void OnClickComp(){
		PresetManager.manager.onClickPresetComponent (int.Parse (gameObject.name));
	}

	// Update is called once per frame
	void Update () {
	
	}
}
