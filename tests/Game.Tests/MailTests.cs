/*
 * Seeds the game API's mail list with one mail to "all", one to "p22" and one to another id. It
 * then drives the title's news screen by clicks and checks the grid cells and the mailbox menu's
 * sprite. The menu shows "button_hight" until every listed mail has been opened, and then
 * "button". That plain sprite must still show after Engine.Reset.
 */
using System;
using UnityEngine;
using Xunit;

// The title's news lists the game API's mails for the player in the mailbox; a mail opened stays read after a restart.
public class MailTests : ServersTest
{
	/// <summary>
	/// Reads a named object's sprite name, which is how the unread "button_hight" is told from the
	/// plain "button".
	/// </summary>
	static string sprite(string name)
	{
		return GameObject.Find(name).GetComponent<UISprite>().spriteName;
	}

	[Fact]
	public void Mail()
	{
		player("p22", "sora");
		servers.game.mails.Clear();
		servers.game.mails.Add(new MailRecord { id = 7, mail_to = "all", timestamp = GameApi.timeText(DateTime.Now), mail_from = "admin", mail_subject = "News", mail_body = "For all" });
		servers.game.mails.Add(new MailRecord { id = 8, mail_to = "p22", timestamp = GameApi.timeText(DateTime.Now), mail_from = "admin", mail_subject = "Gift", mail_body = "For you" });
		// This mail has no timestamp and is addressed to another id; the grid check below shows
		// only mails 7 and 8 are listed.
		servers.game.mails.Add(new MailRecord { id = 9, mail_to = "someone", mail_subject = "Not yours" });
		news();
		Assert.Equal("button_hight", sprite("menu_mailbox"));

		input("click menu_mailbox");
		Engine.Step();
		UISprite[] cells = GameObject.Find("grid").GetComponentsInChildren<UISprite>();
		Assert.Equal(new[] { "News", "Gift" }, Array.ConvertAll(cells, c => c.transform.Find("ok").GetComponent<UILabel>().text));
		// "#2" is the second cloned cell, the "Gift" mail; only that cell drops its highlight, so
		// the first stays unread and the menu keeps "button_hight".
		input("click cell(Clone)#2");
		Assert.Equal("Gift", GameObject.Find("mailtitle").GetComponent<UILabel>().text);
		Assert.Equal(new[] { "button_hight", "button" }, Array.ConvertAll(cells, c => c.spriteName));
		input("click back_mail");
		Assert.Equal("button_hight", sprite("menu_mailbox"));
		input("click menu_mailbox");
		Engine.Step();
		// Opening the remaining "News" mail leaves nothing unread, so the menu sprite turns plain.
		input("click cell(Clone)#1");
		input("click back_mail");
		Assert.Equal("button", sprite("menu_mailbox"));

		// Restarts with the prefs kept, so the plain sprite afterwards shows the read state was
		// stored.
		Engine.Reset();
		news();
		Assert.Equal("button", sprite("menu_mailbox"));
	}
}
