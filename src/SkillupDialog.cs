/*
 * A level-up dialog: showSkillUp or showLevelMaxUp fills the "exp" and "lv" labels, then show
 * slides and fades it in and routes the "back" button to this object. onClickLevelMax slides and
 * fades it out, and after 0.7 seconds runs the stored callback and destroys the dialog.
 */
using UnityEngine;

public class SkillupDialog : MonoBehaviour {
	
	private SimpleTimer.OnTimeIsComing del;
	
	/// <summary>
	/// Guards onClickLevelMax so repeated taps during the exit animation don't schedule the
	/// callback again.
	/// </summary>
	private bool isInTransit;
	
	void Start () {
		this.isInTransit = false;
	}
	
	void Update () {
	
	}
	
	public void showSkillUp(int fromSkillLevel, int toSkillLevel, SimpleTimer.OnTimeIsComing del){
		Player.findObject(transform, "exp").GetComponent<UILabel>().text = LanguageManager.getString(4);
		// e.g. 2 and 3 give "2→3".
		Player.findObject(transform, "lv").GetComponent<UILabel>().text = fromSkillLevel + "→" + toSkillLevel;
		this.del = del;
		show();
	}
	
	public void showLevelMaxUp(int fromMaxLevel, int toMaxLevel, SimpleTimer.OnTimeIsComing del){
		Player.findObject(transform, "exp").GetComponent<UILabel>().text = LanguageManager.getString(5);
		Player.findObject(transform, "lv").GetComponent<UILabel>().text = fromMaxLevel + "→" + toMaxLevel;
		this.del = del;
		show();
	}
	
	private void show(){
		ScreenUtil.moveUI(this.gameObject, new Vector2(0, 0.05f), 0.7f, ScreenUtil.CURVEMODE_EASEIN, false, 0, true, true);
		ScreenUtil.fadeUI(this.gameObject, 0.7f, 0, 0, 1, true);
		Player.findObject(this.transform, "back").GetComponent<UIButtonMessage>().target = this.gameObject;  
	}
	
	private void onClickLevelMax(){
		if(isInTransit) return;
		isInTransit = true;
		
		ScreenUtil.moveUI(this.gameObject, new Vector2(0, -0.05f), 0.7f, ScreenUtil.CURVEMODE_EASEIN, true, 0, false, true);
		ScreenUtil.fadeUI(this.gameObject, 0.7f, 0, 1, 0, true);
		// The callback and the destroy share the 0.7-second length of the exit animation.
		SimpleTimer.setTimer(0.7f, del);
		
		SimpleTimer.setTimer(0.7f, destroy);
	}
	
	private void destroy(){
		// A failed Destroy is only logged.
		try{
			Destroy(this.gameObject);
		}catch{
			Debug.LogWarning("[SkillUpDialog] harmless exception");
		}
	}
}
