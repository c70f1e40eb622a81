/*
 * Shows one timed message in the MessageManager stack. Update dismisses it once interval seconds
 * of real time pass, so Time.timeScale does not delay it. Dismissing slides and fades it out,
 * moves every later window up by its height plus MARGIN and removes it from the list.
 */
using UnityEngine;
using System.Collections.Generic;


public class MessageWindow : MonoBehaviour {
	
	public static float INPUT_INTERVAL = 0.5f;
	
	public static float INPUT_DELAY = 0.1f;
	
	//スクリーンに対する割合指定
	public static float MARGIN = 0.01f;
	
	public float interval;
	
	float startedTime;
	
	
	void Start () {
		//init
		startedTime = Time.realtimeSinceStartup;
    }
	
	void Update () {
		
		//消す
		if(startedTime + interval < Time.realtimeSinceStartup){
			dismiss();
		}
		
	}
	
	//このメッセージウインドウも含めた、次の表示範囲の高さを返す。
	//0～、0～0＋next.getHight()+Margin
	public float getHight(){
		
		// Recursive sum of height plus MARGIN over this and all later windows; three windows of
		// 0.1 give 0.33.
		GameObject next = MessageManager.manager.nextObj(this.gameObject);
		
		if(next == null){
			return this.GetComponent<UIStretch>().relativeSize.y+MARGIN;
		}else{
			return this.GetComponent<UIStretch>().relativeSize.y+next.GetComponent<MessageWindow>().getHight() + MARGIN;
		}
		
	}
	
	/// <summary>
	/// Shifts this window up by y_size and passes the same shift down the chain, each window
	/// starting INPUT_DELAY later than the one before.
	/// </summary>
	public void next(float y_size, float delay){
		
		ScreenUtil.moveUI(this.gameObject,new Vector2(0,-y_size),INPUT_INTERVAL,ScreenUtil.CURVEMODE_NONE,false,delay);
		
		GameObject next = MessageManager.manager.nextObj(this.gameObject);
		
		if(next != null){
			next.GetComponent<MessageWindow>().next(y_size,delay + INPUT_DELAY);
		}
		
	}
	
	/// <summary>
	/// Followers are shifted before this window leaves the list, because nextObj finds them by this
	/// window's index; disabling stops Update from dismissing it again.
	/// </summary>
	public void dismiss(){
		ScreenUtil.moveUI(this.gameObject,new Vector2(-0.5f,0),INPUT_INTERVAL,ScreenUtil.CURVEMODE_EASEIN,true);
		ScreenUtil.fadeUI(this.gameObject,INPUT_INTERVAL,0,1.0f,0,true);
		
		GameObject next = MessageManager.manager.nextObj(this.gameObject);
		
		if(next != null){
			next.GetComponent<MessageWindow>().next(MARGIN + this.GetComponent<UIStretch>().relativeSize.y,0);
		}
		
		//リストから消す
		MessageManager.manager.messages.Remove(this.gameObject);
		
		this.enabled = false;
	}
	

}
