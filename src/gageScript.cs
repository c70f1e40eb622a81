/*
 * Draws a circular gauge from two red child sprites and passes marker clicks to the EnemyManager.
 * Start points this object's UIButtonMessage at itself, finds both sprites, fills the gauge and
 * hides it with alpha 0. setSize and setPosition store their value in a field before walking every
 * child, because the per-child callbacks read that field.
 */
using UnityEngine;

public class gageScript : MonoBehaviour {
	GameObject red_1;
	GameObject red_2;
	public EnemyManager manager;
	Vector2 size;
	Vector2 position;
	
	// Use this for initialization
	void Start () {
		GetComponent<UIButtonMessage>().target = gameObject;
		manager = GameObject.Find("EnemyManager").GetComponent<EnemyManager>();
		red_1 = Player.findObject(transform, "red_1");
		red_2 = Player.findObject(transform, "red_2");
		Set(1.0f);
		GetComponent<UIWidget>().alpha = 0;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void setSize(Vector2 size) {
		this.size = size;
		ScreenUtil.getChildGameObjectRecursive(transform, setChildSize);
	}
	
	public void setPosition(Vector2 pos) {
		position = pos;
		ScreenUtil.getChildGameObjectRecursive(transform, setChildPosition);
	}
	
	void setChildSize (GameObject g) {
		g.GetComponent<UIStretch>().relativeSize = size;
		ScreenUtil.sizeAdjust(g);
	}
	
	void setChildPosition (GameObject g) {
		g.GetComponent<UIAnchor>().relativeOffset = position;
	}
	
	/// <summary>
	/// Clamps to 0..1; red_1 turns at most 180 degrees, and red_2 appears above half and turns
	/// value*360, so 0.75 gives 180 and 270.
	/// </summary>
	public void Set(float value){
		if(value < 0){
			value = 0;
		}
		if(value > 1){
			value = 1;
		}
		if(value > 0.5f){
			red_2.SetActive(true);
		}else{
			red_2.SetActive(false);
		}
		red_1.transform.rotation = Quaternion.Euler(new Vector3(0,0,Mathf.Min (value * 360.0f, 180)));
		red_2.transform.rotation = Quaternion.Euler(new Vector3(0,0,value * 360.0f));
	}
	public void TurnColor(bool isRed){
		red_1.GetComponent<UISprite>().color = isRed ? Color.red : Color.white;
		red_2.GetComponent<UISprite>().color = isRed ? Color.red : Color.white;
	}
	
	private void onMarkerClick() {
		manager.onMarkerClick(gameObject);
	}
}
