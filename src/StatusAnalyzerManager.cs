/*
 * Controls the status panel for drawn content: init hands the parameters to StatusAnalyzer, show
 * slides the panel 0.05 left and fades it in, and selectType rearranges it for a character or a
 * weapon.
 */
using UnityEngine;
using System.Collections;

public class StatusAnalyzerManager : MonoBehaviour {
	
	public const int CHARACTER = 1;
	public const int WEAPON = 2;
	
	private BasicParameter contentsParams;
	
	
	// Use this for initialization
	void Start () {
	}
	
	public void init(BasicParameter p){
		this.contentsParams = p;
		StatusAnalyzer.setParams(this.gameObject, p, false);
	}
	
	public void show(){
		ScreenUtil.moveUI(this.gameObject, new Vector2(-0.05f, 0), 1, ScreenUtil.CURVEMODE_EASEOUT, false, 0, true, true);
		ScreenUtil.fadeUI(this.gameObject, 1, 0, 0, 1, true);
	}
	
	public void selectType(int type){
		// Only CHARACTER (1) and WEAPON (2) pass this check.
		if(type < CHARACTER || type > WEAPON) return;
		
		switch(type){
		case CHARACTER:
			gameObject.GetComponent<StatusAnalyzer>().setTexts(new Vector2(0.23f, 0.115f));
			break;
		case WEAPON:
			// The weapon layout drops the three skill children, places the texts at 0.253 instead
			// of the character's 0.115, moves init_param's anchor to 0.36 and swaps the skill
			// sprite.
			Destroy(Player.findObject(gameObject.transform, "skill_lv"));
			Destroy(Player.findObject(gameObject.transform, "skill_name"));
			Destroy(Player.findObject(gameObject.transform, "skill_detail"));
			
			// Destroy takes effect at the end of the frame, so this count may still include the
			// three children just removed.
			print("sam : " + ScreenUtil.getChildren(Player.findObject(gameObject.transform, "Container"), new System.Collections.ArrayList()).Count);

			gameObject.GetComponent<StatusAnalyzer>().setTexts(new Vector2(0.23f, 0.253f));
			
			Player.findObject(gameObject.transform, "init_param").GetComponent<UIAnchor>().relativeOffset.y = 0.36f;
			Player.findObject(gameObject.transform, "skill").GetComponent<UISprite>().spriteName = "hotel_skill_weapon";
			
			break;
		default: break;
		}
	}
		
	// Update is called once per frame
	void Update () {
	}
}
