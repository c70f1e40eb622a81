// A guild the guild API keeps; written as the game's GuildAccount.Guild (its users are counted from the players in it).
using System.Collections.Generic;

public class GuildRecord
{
	public string id;
	public string name;
	public int rankPoints;
	public int points;
	public int usersNum;
	public int rating;
	public string profilePic;
	public List<string> users = new List<string>();
}
