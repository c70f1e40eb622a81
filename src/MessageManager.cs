/*
 * Keeps a vertical stack of timed message windows under the Messages object, oldest first in
 * messages. Add picks a big multi-line or small single-line prefab by text length. AddMessage then
 * dismisses the oldest windows until the stack fits LIMIT_Y_SIZE, places the new one below the
 * rest and slides and fades it in. Everything goes through the static manager, so Start must have
 * run before Add; in MMO mode text is routed to OutdoorMessageManager instead.
 */
using UnityEngine;
using System.Collections;

public class MessageManager : MonoBehaviour {
	
	public GameObject bigPrehab;
	
	public GameObject smallPrehab;
	
	public ArrayList messages;
	
	public static MessageManager manager;
	
	public GameObject blackPrehab;
	
	public static float LIMIT_Y_SIZE = 0.4f;
	
	
	void Start () {
		manager = this;
		
		messages = new ArrayList();
		
	}
	
	/// <summary>
	/// Returns the window after g in messages, or null when g is the last one.
	/// </summary>
	public GameObject nextObj(GameObject g){
		
		cleanUp();
		
		int cur = messages.IndexOf(g);
		
		if(cur == messages.Count -1 ){
			return null;
		}else{
			return (GameObject)messages[cur+1];
		}
	}
	
	/// <summary>
	/// Dismisses every tracked window under Messages, ignoring a failure on one window so the rest
	/// are still dismissed.
	/// </summary>
	public static void RemoveAll(){
		
		foreach(GameObject g in ScreenUtil.getChildren(GameObject.Find("Messages"),new ArrayList())){
			
			try{
				
				if(manager.messages.Contains(g)){
					g.GetComponent<MessageWindow>().dismiss();
				}
				
			}catch(System.Exception){
			}
		}
		
	}

	public static void Add(string name, string text,float interval){
		
		if(OnlineManager.isMMOMode){
			//それ用のマネージャに変更
			OutdoorMessageManager.Add (name,text,OutdoorMessageManager.MessageTag.System);
			return;
		}
		
		GameObject a;
		
		// Example: if getAsp returns 1.5 the limit is 22, so a length of 46 halves to 23 and takes
		// the big window, while 44 gives 22 and stays small.
		if(ScreenUtil.getStringLength(text)/2 > (int)(15 * ScreenUtil.getAsp())){
			a = AddBig(text,interval);
		}else{
			a = AddSmall(text,interval);
		}
		
		Player.findObject(a.transform,"name").GetComponent<UILabel>().text = name;
		
		
	}
	
	private static GameObject AddBig(string text,float interval){
		
		GameObject window = (GameObject)Instantiate(manager.bigPrehab);
		window.transform.parent = GameObject.Find("Messages").transform;
		
		ScreenUtil.setMultipleLine(Player.findObject(window.transform,"message"),text,15);
		
		//仕事
		window.GetComponent<MessageWindow>().interval = interval;
		
		AddMessage(window);
		
		return window;
	}
	
	
	private static GameObject AddSmall(string text,float interval){
		
		GameObject window = (GameObject)Instantiate(manager.smallPrehab);
		window.transform.parent = GameObject.Find("Messages").transform;
		Player.findObject(window.transform,"0").GetComponent<UILabel>().text = text;
		
		//仕事
		window.GetComponent<MessageWindow>().interval = interval;
		
		AddMessage(window);
		
		return window;
	}
	
	private static void AddMessage(GameObject g){
		
		cleanUp();
		
		if(manager.messages.Count != 0){
			
			//上限におさめる処理
			while(getHight() > LIMIT_Y_SIZE){
				((GameObject)manager.messages[0]).GetComponent<MessageWindow>().dismiss();
			}
			
			//新しい仲間には・・・
			//ポジションは、新しい仲間は下から
			ScreenUtil.moveUI(g,new Vector2(0,getHight()),0,ScreenUtil.CURVEMODE_NONE);
			
		}
		
		manager.messages.Add(g);

		ScreenUtil.moveUI(g,new Vector2(0.5f,0),MessageWindow.INPUT_INTERVAL,ScreenUtil.CURVEMODE_EASEOUT,false,0,true);
		ScreenUtil.fadeUI(g,MessageWindow.INPUT_INTERVAL,0,0,1.0f,true);
		
	}

	//Updateをする前にこれやっとかないと・・・
	private static void cleanUp(){
				
		
		// Windows left inactive under Messages are destroyed before the list is walked.
		foreach(GameObject g in ScreenUtil.getChildren(GameObject.Find("Messages"),new ArrayList())){
			
			if(!g.activeInHierarchy){
				Destroy (g);
			}
			
		}
	}
	
	
	/// <summary>
	/// Height of the whole stack, measured from the oldest window; zero when the stack is empty.
	/// </summary>
	private static float getHight(){
		
		if(manager.messages.Count == 0){
			return 0.0f;
		}else{
			return ((GameObject)manager.messages[0]).GetComponent<MessageWindow>().getHight();
		}
	}
	


}
