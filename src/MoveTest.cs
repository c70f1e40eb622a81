/*
 * Slides its object half a screen right or left over one second when the two click handlers are
 * called.
 */
using UnityEngine;

public class MoveTest : MonoBehaviour {
	
	void Start () {
		
	}
	
	void Update () {
		
	}
	
	public void onClickRight(){
		
		
		
		this.gameObject.SetActive(true);
		
		ScreenUtil.moveUI(this.gameObject,new Vector2(0.5f,0),1.0f,ScreenUtil.CURVEMODE_EASEOUT);
	}
	
	public void onClickLeft(){
		ScreenUtil.moveUI(this.gameObject,new Vector2(-0.5f,0),1.0f,ScreenUtil.CURVEMODE_EASEOUT);
	}

}
