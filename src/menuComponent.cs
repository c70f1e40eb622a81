/*
 * Makes each mail cell tappable: a tap shows its mail in the mailbox and drops the cell's unread
 * highlight.
 */
using UnityEngine;

public class menuComponent : MonoBehaviour
{
	public Server.Mail mail;
	void Start ()
	{
		GetComponent<UIButtonMessage> ().target = gameObject;
		GetComponent<UIButtonMessage> ().functionName = "onTapping";
	}
	
	void Update ()
	{
	
	}

	void onTapping()
	{
		mailBox.mailbox.showMessage (mail);
		
		GetComponent<UISprite> ().spriteName = "button";
	}
}
