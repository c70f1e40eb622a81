/*
 * Describes one multiplayer room parsed from KSParser text by Get or GetList, with teams of member
 * ids and titan scores. Derived properties find the local player's team by GuildAccount.PlayerId,
 * pick teams by the ids "1" and "2", and count teams and members.
 */
using UnityEngine;

public class MMORoom {
	public const string BATTLE_MODE_FREE = "FREE";
	public const string BATTLE_MODE_BATTLE = "BATTLE";
	public const string BATTLE_MODE_GUILD = "GUILD";
	public const string BATTLE_MODE_TAIMAN = "TAIMAN";
	public string id {get;set;}
	public string name {get;set;}
	public int maxMemberNum {get;set;}
	public string masterId {get;set;}
	public string mode {get;set;}
	public int timeLimitSec {get;set;}
	public int startTime {get;set;}
	public Vector2 initialPosition {get;set;}
	public KSParser.PSValue userRatings {get;set;}
	public ListX<MMOTeam> teams {get;set;}
	public float averageLevel {get;set;}
	public float averageRating {get;set;}

	public MMOTeam myTeam { get {
			return teams.Find((MMOTeam t) => {
				return t.members.Find((string m) => {
					return m == GuildAccount.PlayerId;
				}) != null;
			});
		}
	}

	/// <summary>
	/// Returns the first team that does not list the local player, which can be any team if the
	/// player is in none.
	/// </summary>
	public MMOTeam anotherTeam { get {
			return teams.Find((MMOTeam t) => {
				return t.members.Find((string m) => {
					return m == GuildAccount.PlayerId;
				}) == null;
			});
		}
	}

	public MMOTeam blueTeam { get {
			return teams.Find((MMOTeam t) => {
				return t.id == "1";
			});
		}
	}

	public MMOTeam redTeam { get {
			return teams.Find((MMOTeam t) => {
				return t.id == "2";
			});
		}
	}

	/// <summary>
	/// Counts only teams that have at least one member.
	/// </summary>
	public int teamNum {
		get {
			return teams.Filter((MMOTeam t) => {
				return t.members.Count > 0;
			}).Count;
		}
	}

	public int memberNum {
		get {
			return teams.Sum((MMOTeam t) => {
				return t.members.Count;
			});
		}
	}

	public ListX<string> AllMembers {
		get {
			return teams.Map<string>((MMOTeam t) => {
				return t.members;
			});
		}
	}

	public bool isMaster {
		get {
			return GuildAccount.PlayerId == masterId;
		}
	}

	public bool isGameStarted {
		get {
			// A negative startTime means the game has not started; zero counts as started.
			return startTime >= 0;
		}
	}

	public static MMORoom Get(string str) {
		return KSParser.Parse(str).ToObject<MMORoom>();
	}

	public static ListX<MMORoom> GetList(string str) {
		return KSParser.Parse(str).ToArray<MMORoom>();
	}

	

	public class MMOTeam {
		public string id {get;set;}
		public ListX<MMOScore> titans {get;set;}
		public ListX<string> members {get;set;}
		public string guildId {get;set;}
		public int newRating {get;set;}
		public int oldRating {get;set;}

		public int score {
			get {
				// The team score is the sum of its titan score entries.
				return titans.Sum((MMOScore t) => {
					return t.score;
				});
			}
		}
		
		public bool IsTeamMate(string id) {
			return members.Find((string m) => {
				return m == id;
			}) != null;
		}
	}
}
