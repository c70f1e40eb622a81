// Stand-in for the guild API (GuildConnecter's GAuth.Client on api.guild.gameservice.example) and the horses' kill on
// api.game.example: accounts of the game API's players with coins, cloud backup, the items worn, achievements, horses and activity log;
// guilds; loading tips; the daily mission. Signed requests (applicationId, userId, utcTime, signature headers) are checked as GAuth.Signature
// makes them; a write to a player's account must come from that player. Refusals are HTTP errors with a text body.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

public class GuildApi
{
	public const string APPLICATION_ID = "ZALTETO_GUILD";

	public Dictionary<string, GuildUser> users = new Dictionary<string, GuildUser>();
	public Dictionary<string, GuildRecord> guilds = new Dictionary<string, GuildRecord>();
	public List<string> tips = new List<string> { "Aim for the nape of the neck.", "Gas runs out: watch the gauge." };
	public int horseReviveMinutes = 60;
	public int dailyTitans = 5;
	// The achievements that each account starts with.
	public List<GuildUser.Achievement> achievements = new List<GuildUser.Achievement>();

	GameApi game;

	public GuildApi(GameApi game)
	{
		this.game = game;
	}

	// The guild account of that id: a game API player's, or one that the game made by use (its first request signed by that id);
	// null for an id that is neither. A dead horse whose revival time has come lives again.
	public GuildUser user(string id, string signer = null)
	{
		if (id == null || !users.ContainsKey(id) && id != signer && !game.players.ContainsKey(id)) {
			return null;
		}
		if (!users.ContainsKey(id)) {
			users[id] = new GuildUser { id = id, achievements = achievements.Select(a => a.copy()).ToList() };
		}
		foreach (GuildUser.Horse horse in users[id].horses.Where(h => h.reviveTime != null && string.CompareOrdinal(h.reviveTime, GameApi.timeText(DateTime.Now)) <= 0)) {
			horse.reviveTime = null;
		}
		return users[id];
	}

	// The game API player of a guild account: the one of its id, or the one whose backup it keeps.
	public PlayerRecord playerOf(GuildUser u)
	{
		PlayerRecord p;
		if (game.players.TryGetValue(u.id, out p)) {
			return p;
		}
		try {
			JsonElement id;
			if (u.backup != null && JsonDocument.Parse(u.backup).RootElement.TryGetProperty("playerid", out id) && game.players.TryGetValue(id.GetString() ?? "", out p)) {
				return p;
			}
		} catch (JsonException) {
		}
		return new PlayerRecord { playerid = u.id };
	}

	public string Handle(Call call)
	{
		string[] path = call.path.Trim('/').Split('/');
		string caller;
		if (!sender(call, out caller)) {
			return call.refuse(401, "bad signature");
		}
		if (path[0] == "tips") {
			return Json.Write(tips);
		}
		if (path[0] == "guilds" && path.Length == 2) {
			return guild(call, path[1]);
		}
		if (path[0] == "dailyMission" && path.Length == 2) {
			return dailyMission(call, user(path[1]));
		}
		if (path[0] == "achievement" && path.Length == 2) {
			return achievement(call, user(caller), path[1]);
		}
		if (path[0] == "users" && path.Length >= 2) {
			string id = (path[1] == "backups" || path[1] == "items") && path.Length == 3 ? path[2] : path[1];
			GuildUser u = user(id, call.header("signature") == null ? null : caller);
			if (u == null) {
				return call.refuse(404, "unknown player");
			}
			if (call.method == "GET" && path.Length == 2) {
				return account(u);
			}
			if (call.method != "POST" || caller != id) {
				return call.refuse(403, "not this player");
			}
			if (path[1] == "backups") {
				u.backup = call.field("backup");
				return "ok";
			}
			if (path[1] == "items") {
				return equip(call, u);
			}
			if (path.Length == 4 && path[2] == "coins") {
				return coins(call, u, path[3]);
			}
		}
		if (path[0] == "activityLog" && path.Length == 2 && call.method == "POST") {
			GuildUser u = user(path[1]);
			if (u == null || caller != path[1] || call.header("signature") == null) {
				return call.refuse(u == null ? 404 : 403, "not this player");
			}
			u.activities.Add(call.field("activity"));
			advance(u, call.field("activity"));
			return "ok";
		}
		return call.refuse(404, "not found");
	}

	// The horses' kill on api.game.example: /horses/{player}/{type}/kill.
	public string HandleHorse(Call call)
	{
		string[] path = call.path.Trim('/').Split('/');
		GuildUser u = path.Length == 4 ? user(path[1]) : null;
		if (u == null || path[3] != "kill" || call.method != "POST") {
			return call.refuse(404, "not found");
		}
		if (call.field("userId") != path[1]) {
			return call.refuse(403, "not this player");
		}
		GuildUser.Horse horse = u.horses.FirstOrDefault(h => h.type.ToString() == path[2] && h.reviveTime == null);
		if (horse == null) {
			return call.refuse(404, "no such living horse");
		}
		horse.reviveTime = GameApi.timeText(DateTime.Now.AddMinutes(horseReviveMinutes));
		return "ok";
	}

	// Who sends the request: the signer when it is signed (false when the signature is wrong), else its userId field.
	bool sender(Call call, out string caller)
	{
		caller = call.field("userId");
		string signature = call.header("signature");
		if (signature == null) {
			return true;
		}
		string userId = call.header("userId");
		string utcTime = call.header("utcTime");
		if (userId == null || utcTime == null || call.header("applicationId") != APPLICATION_ID) {
			return false;
		}
		string baseHash = hash((call.method == "GET" ? call.query : call.body) + utcTime);
		caller = userId;
		return signature == hash(baseHash.Substring(0, 44) + userId) + hash(baseHash.Substring(44) + utcTime);
	}

	static string hash(string text)
	{
		return Convert.ToBase64String(SHA512.HashData(Encoding.UTF8.GetBytes(text)));
	}

	string account(GuildUser u)
	{
		PlayerRecord player = playerOf(u);
		return Json.Write(new {
			u.registeredDate, u.email, u.guild, u.token, player.name, u.backup, u.profilePic, u.id, u.summery, u.coins,
			u.gatyaTicket, u.rating, u.isHidingAds, u.itemAll, u.itemEquipped,
			sync = new { level = player.playerlevel, player.vmgs, player.characters },
			horses = u.horses
		});
	}

	// The items worn (users/items): a JSON list of the player's own items.
	string equip(Call call, GuildUser u)
	{
		List<string> equipped;
		try {
			equipped = System.Text.Json.JsonSerializer.Deserialize<List<string>>(call.field("equipped") ?? "null");
		} catch (System.Text.Json.JsonException) {
			equipped = null;
		}
		if (equipped == null || equipped.Any(item => !u.itemAll.Contains(item))) {
			return call.refuse(400, "not the player's items");
		}
		u.itemEquipped = equipped;
		return "ok";
	}

	string guild(Call call, string id)
	{
		if (!guilds.ContainsKey(id)) {
			return call.refuse(404, "unknown guild");
		}
		GuildRecord g = guilds[id];
		g.users = users.Values.Where(u => u.guild == id).Select(u => u.id).ToList();
		g.usersNum = g.users.Count;
		return Json.Write(g);
	}

	string coins(Call call, GuildUser u, string operation)
	{
		int amount;
		if (!int.TryParse(call.field(operation == "set" ? "num" : "amount"), out amount) || amount < 0) {
			return call.refuse(400, "bad amount");
		}
		if (operation == "incr") {
			u.coins += amount;
		} else if (operation == "set") {
			u.coins = amount;
		} else if (operation == "decr") {
			if (u.coins < amount) {
				return call.refuse(400, "not enough coins");
			}
			u.coins -= amount;
		} else {
			return call.refuse(404, "not found");
		}
		return u.coins.ToString();
	}

	// The daily mission (the field's info): to take down dailyTitans titans, counted from the player's activity log.
	string dailyMission(Call call, GuildUser u)
	{
		if (u == null) {
			return call.refuse(404, "unknown player");
		}
		return Json.Write(new { currentNum = u.activities.Count(a => a.Contains("TitanKill")), mission = new { num = dailyTitans },
			textJa = "巨人を" + dailyTitans + "体倒せ", textEn = "Take down " + dailyTitans + " titans", rewardTextJa = "コイン100枚", rewardTextEn = "100 coins" });
	}

	// The achievements that an activity of their tag advances; one that it completes waits unread, its gold in goldNotice.
	void advance(GuildUser u, string activity)
	{
		foreach (GuildUser.Achievement a in u.achievements.Where(a => a.activity != null && a.progress < a.progressMax && activity.Contains("\"tag\":\"" + a.activity + "\""))) {
			a.progress++;
			if (a.progress == a.progressMax && a.reward == "gold") {
				u.goldNotice += a.rewardNum;
			}
		}
	}

	string achievement(Call call, GuildUser u, string operation)
	{
		if (u == null) {
			return call.refuse(404, "unknown player");
		}
		List<GuildUser.Achievement> unread = u.achievements.Where(a => a.progress >= a.progressMax && !a.isRead).ToList();
		if (operation == "check") {
			string reply = Json.Write(new { unreadNum = unread.Count, isGoldNotify = u.goldNotice > 0, achievement = unread.LastOrDefault() });
			// Once told to the game, they count as read.
			unread.ForEach(a => a.isRead = true);
			return reply;
		}
		if (operation == "getall") {
			playerOf(u).gold += u.goldNotice;
			u.goldNotice = 0;
			return Json.Write(u.achievements);
		}
		return call.refuse(404, "not found");
	}
}
