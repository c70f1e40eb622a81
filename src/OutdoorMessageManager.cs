/*
 * Keeps the on-screen chat log, newest lines first, with at most message_num label lines. Add
 * splits "name: text" into lines of message_Length and clones a label per line from the hidden raw
 * template. It then puts the new lines in front, destroys lines past the limit, lays the rest out
 * again and fires OnMessageReceivedDelegate. Add works through the static manager, which Start
 * assigns.
 */
using UnityEngine;
using System;

public class OutdoorMessageManager : MonoBehaviour {
	
	public const int message_num = 10;
	public const float message_offset = 0.03f;
	public const int message_Length = 25;
	public static OutdoorMessageManager manager;
	private ListX<Message> message;
	public static Action OnMessageReceivedDelegate;
	
	// Use this for initialization
	void Start () {
		manager = this;
		message = new ListX<Message>();
		// The chat sound is registered under the id message_num, which Add then plays.
		SEManager.resisterSE("chat", message_num, 3);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public static void Add(string text, MessageTag tag){
		Add(LanguageManager.getString(304), text, tag);
	}
	
	public static void Add(string name, string text, MessageTag tag){
		// An empty name, or one that is a single ASCII or full-width space, falls back to a
		// default localized name.
		if(name == string.Empty || name == " " || name == "　")
			name = LanguageManager.getString(304);
		SEManager.playSE(message_num);
		var raw = manager.transform.FindChild("raw").gameObject;
		raw.SetActive(true);
		
		ListX<string> texts = ListX<string>.listWithSplit(name + ": " + text, message_Length);
		ListX<Message> messages = new ListX<Message>();
		foreach(var s in texts){
			var newitem = (GameObject)Instantiate(raw);
			newitem.transform.parent = manager.transform;

			messages.Add(new Message(s, newitem, tag));
		}
		
		// New lines go in front. With 3 new and 9 old lines, the first 10 are kept and the 2
		// oldest are destroyed.
		manager.message = messages + manager.message;
		
		var newmessage = manager.message.Take(message_num);
		var removemessage = manager.message - newmessage;
		removemessage.ForEach(m => {
			Destroy(m.gameObject);
		});
		
		manager.message = newmessage;
		raw.SetActive(false);
		
		// do once
		manager.ReLayout();
		
		// do for each
		messages.ForEach(m => {
			ScreenUtil.shakeUI(m.gameObject, 0.6f, 0, 1, 2, true);
		});
		
		
		if(OutdoorMessageManager.OnMessageReceivedDelegate != null)
			OutdoorMessageManager.OnMessageReceivedDelegate();
		
	}
	
	/// <summary>
	/// Line i sits message_offset * i below the template, so index 0, the newest, is drawn topmost.
	/// </summary>
	public void ReLayout(){
		GameObject raw = transform.FindChild("raw").gameObject;
		float y = raw.GetComponent<UIAnchor>().relativeOffset.y;
		for(int i = 0; i < message.Count; i++){
			var item = message[i].gameObject;
			item.GetComponent<UIAnchor>().relativeOffset = new Vector2(item.GetComponent<UIAnchor>().relativeOffset.x, raw.GetComponent<UIAnchor>().relativeOffset.y - message_offset * i);
			item.name = "message_"+i;
			item.transform.gameObject.GetComponent<UILabel>().text = message[i].text;
		}
	}
	
	/// <summary>
	/// All returns the shared list itself; any other tag returns a filtered list.
	/// </summary>
	public ListX<Message> GetLatestMessages(MessageTag tag){
		if(tag == MessageTag.All){
			return manager.message;
		} else {
			return manager.message.Filter(m => m.tag == tag);
		}
	}
	
	public class Message{
		public string text;
		public GameObject gameObject;
		public MessageTag tag;
		
		public Message(string text, GameObject gameObject, MessageTag tag){
			this.text = text;
			this.gameObject = gameObject;
			this.tag = tag;
		}
	}
	
	public enum MessageTag{
		System, Neighbor, Battle, All
	}
}
