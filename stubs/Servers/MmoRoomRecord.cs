// A room of the MMO field as the game's MMORoom reads it (KSParser JSON): mode, seats, time limit, teams with their
// members and the titans they took down. startTime is -1 until the game starts, then the seconds since the room was made.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

public class MmoRoomRecord
{
	public string id;
	public string name;
	public int maxMemberNum;
	public string masterId;
	public string mode;
	public int timeLimitSec;
	public int startTime = -1;
	public string initialPosition;
	public Dictionary<string, int> userRatings = new Dictionary<string, int>();
	public List<Team> teams = new List<Team>();
	public float averageLevel;
	public float averageRating;

	[JsonIgnore] public Dictionary<string, int> levels = new Dictionary<string, int>();
	[JsonIgnore] public DateTime madeAt = DateTime.Now;
	[JsonIgnore] public DateTime startedAt;

	public class Team
	{
		public string id;
		public List<Score> titans = new List<Score>();
		public List<string> members = new List<string>();
		public string guildId;
		public int newRating;
		public int oldRating;

		public int score()
		{
			return titans.Sum(t => t.score);
		}
	}

	// One titan a team took down, as MMOScore.
	public class Score
	{
		public string titanId;
		public string titanPrefabName;
		public int lv;
		public int score;
		public string userId;
		public string name;
		public string englishName;
	}

	public MmoRoomRecord()
	{
		teams.Add(new Team { id = "1" });
	}

	public List<string> members()
	{
		return teams.SelectMany(t => t.members).ToList();
	}

	public Team teamOf(string userId)
	{
		return teams.FirstOrDefault(t => t.members.Contains(userId));
	}

	// The team a newcomer goes to, or null when the room has no seat for them: FREE rooms have one team; a guild
	// battle puts each guild in its own team of at most half the seats; the other battles fill the smaller team.
	public Team seatFor(string guild)
	{
		if (members().Count >= maxMemberNum) {
			return null;
		}
		if (mode == "FREE") {
			return teams[0];
		}
		if (mode == "GUILD") {
			if (guild == null) {
				return null;
			}
			Team team = teams.FirstOrDefault(t => t.guildId == guild) ?? teams.FirstOrDefault(t => t.members.Count == 0);
			if (team == null || team.members.Count >= maxMemberNum / 2) {
				return null;
			}
			team.guildId = guild;
			return team;
		}
		return teams.OrderBy(t => t.members.Count).First();
	}

	public void add(string userId, Team team, int level, int rating)
	{
		team.members.Add(userId);
		levels[userId] = level;
		userRatings[userId] = rating;
		average();
	}

	public void remove(string userId)
	{
		foreach (Team team in teams) {
			team.members.Remove(userId);
			if (team.members.Count == 0 && mode == "GUILD") {
				team.guildId = null;
			}
		}
		levels.Remove(userId);
		userRatings.Remove(userId);
		if (masterId == userId) {
			masterId = members().FirstOrDefault();
		}
		average();
	}

	void average()
	{
		averageLevel = levels.Count == 0 ? 0 : (float)levels.Values.Average();
		averageRating = userRatings.Count == 0 ? 0 : (float)userRatings.Values.Average();
		foreach (Team team in teams) {
			team.oldRating = team.members.Count == 0 ? 0 : (int)team.members.Average(m => userRatings[m]);
			team.newRating = team.oldRating;
		}
	}

	public int timeLeft(DateTime now)
	{
		return startTime < 0 ? timeLimitSec : Math.Max(0, timeLimitSec - (int)(now - startedAt).TotalSeconds);
	}

	// At the end of a battle the winning team gains rating and the losing team loses as much; a draw changes nothing.
	public void end()
	{
		if (mode == "FREE" || teams.Count < 2) {
			return;
		}
		int diff = teams[0].score() - teams[1].score();
		int change = diff == 0 ? 0 : 16;
		teams[0].newRating = teams[0].oldRating + Math.Sign(diff) * change;
		teams[1].newRating = teams[1].oldRating - Math.Sign(diff) * change;
	}

	public string Text()
	{
		return Json.Write(this);
	}
}
