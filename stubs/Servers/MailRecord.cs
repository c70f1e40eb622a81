// A mail the game API keeps; written as the game's Server.Mail. mail_to is a player id, or "all".
public class MailRecord
{
	public int id;
	public string mail_to;
	public string timestamp;
	public string mail_from;
	public string mail_subject;
	public string mail_body;
}
