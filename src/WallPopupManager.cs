/*
 * A tappable popup: onClick runs the callback given to init, then disables its BoxCollider so
 * later taps don't reach it.
 */
using UnityEngine;

public class WallPopupManager : MonoBehaviour {
	
	public delegate void OnClickTap();
	
	private OnClickTap del;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void setPositionOffset(float x, float y){			
		ScreenUtil.moveUI(this.gameObject, new Vector2(-0.19f, -0.05f), 0, ScreenUtil.CURVEMODE_NONE, true, 0, false, true);
	}
	
	public void init(OnClickTap onClickTap){
		this.del = onClickTap;
	}
	
	public void onClick(){
		// init must have been called first, or the null delegate throws.
		this.del();
		this.gameObject.GetComponent<BoxCollider>().enabled = false;
	}
	
}
