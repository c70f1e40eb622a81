/*
 * Purchase tray that slides and fades in on Start, sends clicks to the callback given to init, and
 * on hide slides out and destroys itself.
 */
using UnityEngine;

public class trayManager : MonoBehaviour {

	public delegate void OnClickPurchase();
	
	private OnClickPurchase del;

	private GameObject informDialogPrehab;
	
	// Use this for initialization
	void Start () {
		ScreenUtil.moveUI(this.gameObject, new Vector2(-0.1f, 0), 1, ScreenUtil.CURVEMODE_EASEOUT, false, 0, true, true);
		ScreenUtil.fadeUI(this.gameObject, 0.7f, 0, 0, 1, true);
	}
	
	public void init(OnClickPurchase p, GameObject idp){
		this.del = p;
		this.informDialogPrehab = idp;
	}
	
	#region
	public void hide(){
		ScreenUtil.moveUI(this.gameObject, new Vector2(0.7f, 0), 1, ScreenUtil.CURVEMODE_EASEIN, true, 0, false, true);
		// After this, holders such as GatyaManager see the reference as null, which initScene
		// checks.
		SimpleTimer.setTimer(1, destroy);
	}
	
	private void destroy(){
		Destroy(gameObject);
	}
	#endregion
	
	private void onClick(){
		this.del();
	}
	
	// Update is called once per frame
	void Update () {
	}
}
