/*
 * Manages the title screen's mailbox view through a static singleton and a static mail list shared
 * with OpeningManager and menuComponent. setup prepares the scroll list and hides the view.
 * mailReflesh fetches the player's mail asynchronously, and mailRefleshDone stores it, highlights
 * the mailbox button when any mail is unread, then asks OpeningManager to rebuild its picture.
 * show builds one cell per mail, and showMessage, reached from a tapped cell, marks that mail read
 * and displays it.
 */
using UnityEngine;
using System;

public class mailBox : MonoBehaviour {


	private ScrollViewManager scroll;
	/// <summary>
	/// Null until a fetch returns a list, and null again if a fetch returns none.
	/// </summary>
	public static Server.Mail[] mails;
    public static mailBox mailbox;

	void Start () {

	}

	public void setup()
	{
        mailbox = this;
		scroll = GameObject.Find ("scroll_container").GetComponent<ScrollViewManager> ();
		scroll.init ();
        scroll.clearAllCells();
        ScreenUtil.setMultipleLine(GameObject.Find("sentence"), LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_WHY_KANA_SD), 18);
		GameObject.Find ("date").GetComponent<UILabel> ().text = String.Empty;
		GameObject.Find ("mailtitle").GetComponent<UILabel> ().text = String.Empty;
        this.gameObject.SetActive(false);
    }

    public void mailReflesh ()
    {
        // Only exceptions raised while starting the request are caught; the reply itself goes to
        // mailRefleshDone.
        try
        {
            new Server.Request<Server.Mail[]>().SendreqAsync("getMail,id=" + Server.Player.myPlayer().playerid, mailRefleshDone);
        }
        catch {
            Debug.LogWarning("No Mailes");
        }
    }

    public void mailRefleshDone(object obj)
    {
        mails = (Server.Mail[])obj;
		bool flag = false;
		if (mails != null)
		{
			foreach (Server.Mail a in mails)
			{
				flag = flag || !a.isAlreadyRead ();
			}
		}else
		{
			Debug.LogWarning("mail is null");
		}
		
		if (flag)
		{
			GameObject.Find("menu_mailbox").GetComponent<UISprite>().spriteName="button_hight";
			GameObject.Find("menu_mailbox").GetComponent<UIButton>().normalSprite="button_hight";
		}else
		{
			GameObject.Find("menu_mailbox").GetComponent<UISprite>().spriteName="button";
			GameObject.Find("menu_mailbox").GetComponent<UIButton>().normalSprite="button";
		}

		OpeningManager.manager.refleshOnlineImgShow();
    }

	void Update () {
	
	}

	public void show()
	{
		scroll.clearAllCells ();

		// Needs a non-null mails; showMail checks for that before calling.
		foreach(Server.Mail a in mails)
		{
			GameObject cell = scroll.generateNewCell();
            Player.findObject(cell.transform, "ok").GetComponent<UILabel>().text = a.mail_subject;
            Player.findObject(cell.transform, "ok").GetComponent<UILabel>().alpha = 1;




			cell.GetComponent<menuComponent>().mail = a;
			cell.GetComponent<UISprite>().alpha = 1f;
			if (! a.isAlreadyRead())
			{
				cell.GetComponent<UISprite>().spriteName="button_hight";
			}
			else
			{
				cell.GetComponent<UISprite>().spriteName="button";
			}
		}
	}

    public void showMessage(Server.Mail mail)
    {
		mail.read ();
		ScreenUtil.setMultipleLine(GameObject.Find ("sentence"), mail.mail_body, 18);
		GameObject.Find ("date").GetComponent<UILabel> ().text = mail.timestamp;
		GameObject.Find ("mailtitle").GetComponent<UILabel> ().text = mail.mail_subject;


    }
}
