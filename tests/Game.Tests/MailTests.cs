using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 22: on the title, the mailbox lists the game API's mails for the player; a mail opened stays read.
public class MailTests : ServersTest
{
	UISprite mailButton;

	void title()
	{
		FlagManager.setFlag(FlagManager.FLAG_LANGUAGE_SELECTED, true);
		FlagManager.setFlag(FlagManager.FLAG_DONE_FIRST_LAUNCH, true);
		Engine.RegisterScene("Opening", _ => UnityEngine.Object.Instantiate(((GameObject)Resources.Load("Scenes/Opening")).transform.Find("scene").gameObject));
		mailBox.mails = null;
		Application.LoadLevel("Opening");
		Engine.Run(GameObject.Find("movie").GetComponent<opmovie>().length + 0.1f);
		OpeningManager.manager.SendMessage("OnClickStart");
		Assert.True(waitFor(() => mailBox.mails != null));
		mailButton = GameObject.Find("menu_mailbox").GetComponent<UISprite>();
	}

	[Fact]
	public void Mail()
	{
		player("p22", "sora");
		servers.game.mails.Add(new MailRecord { id = 7, mail_to = "p22", timestamp = GameApi.timeText(DateTime.Now), mail_from = "admin", mail_subject = "Gift", mail_body = "For you" });
		servers.game.mails.Add(new MailRecord { id = 8, mail_to = "someone", mail_subject = "Not yours" });
		title();
		Assert.Equal(new[] { "Welcome", "Gift" }, mailBox.mails.Select(m => m.mail_subject).ToArray());
		Assert.Equal("button_hight", mailButton.spriteName);

		mailButton.GetComponent<UIButton>().OnClick();
		Engine.Step();
		foreach (menuComponent cell in GameObject.Find("grid").GetComponentsInChildren<menuComponent>()) {
			cell.GetComponent<UIButtonMessage>().OnClick();
		}
		Assert.Equal("Gift", GameObject.Find("mailtitle").GetComponent<UILabel>().text);
		GameObject.Find("back_mail").GetComponent<UIButton>().OnClick();
		Assert.Equal("button", mailButton.spriteName);

		mailBox.mails = null;
		mailBox.mailbox.mailReflesh();
		Assert.True(waitFor(() => mailBox.mails != null));
		Assert.True(mailBox.mails.All(m => m.isAlreadyRead()));
		Assert.Equal("button", mailButton.spriteName);
	}
}
