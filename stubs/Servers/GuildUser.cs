// What the guild API keeps for one player: a game API player's id, or one that the game made (GuildAccount.PlayerId).
using System;
using System.Collections.Generic;

public class GuildUser
{
	public class Horse
	{
		public int type;
		public bool isSelected;
		public string reviveTime;
	}

	public class Achievement
	{
		public string id;
		public string reward = "gold";
		public int rewardNum;
		public Dictionary<string, string> titles = new Dictionary<string, string>();
		public int progressMax = 1;
		public int progress;
		// The tag of the activity (activityLog) that advances it, or null.
		public string activity;
		public bool isPresentReceived;
		public bool isRead;

		public Achievement copy()
		{
			return (Achievement)MemberwiseClone();
		}
	}

	public string id;
	public string registeredDate = GameApi.timeText(DateTime.Now);
	public string email;
	public string guild;
	public string token = string.Empty;
	public string backup;
	public string profilePic;
	public string summery = string.Empty;
	public int coins;
	public int gatyaTicket;
	public int rating;
	public bool isHidingAds;
	public List<string> itemAll = new List<string>();
	public List<string> itemEquipped = new List<string>();
	public List<Horse> horses = new List<Horse> { new Horse { type = 0, isSelected = true } };
	public List<Achievement> achievements = new List<Achievement>();
	// Gold earned by achievements and not yet taken (achievement/getall).
	public int goldNotice;
	public List<string> activities = new List<string>();
}
