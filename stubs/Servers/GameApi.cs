// Stand-in for the game API behind Server.Request (the game's APIConnecter): a command string "name,key=value,..." comes in
// field q, with the sender's playerid, os and ver; the answer is JSON of the classes in Server.cs, true/false, text, or
// "null" for a refusal. A banned sender gets "Banned", a version below minVersion gets "VersionExpired".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public class GameApi
{
	public Dictionary<string, PlayerRecord> players = new Dictionary<string, PlayerRecord>();
	public List<MailRecord> mails = new List<MailRecord>();
	public List<QuestRecord> quests = new List<QuestRecord>();
	public List<RankRecord> ranks = new List<RankRecord>();
	public HashSet<string> banned = new HashSet<string>();
	public string minVersion = "2.0.0";
	// Minutes for one point of stamina to come back (Server.STAMINA_RESTORE_UNIT).
	public int staminaRestoreUnit = 10;

	Random random = new Random();

	public static string timeText(DateTime time)
	{
		return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	}

	internal static DateTime parseTime(string text)
	{
		return DateTime.ParseExact(text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	}

	// Total exp a player needs to reach the level.
	public static int expForLevel(int level)
	{
		return 100 * (level - 1) * level / 2;
	}

	public string Handle(Call call)
	{
		string command = call.field("q");
		if (command == null) {
			return call.refuse(400, "no command");
		}
		string sender = call.field("playerid");
		if (sender != null && banned.Contains(sender)) {
			return "Banned";
		}
		if (new Version(call.field("ver") ?? "0.0") < new Version(minVersion)) {
			return "VersionExpired";
		}
		string[] parts = command.Split(',');
		Dictionary<string, string> args = new Dictionary<string, string>();
		foreach (string part in parts.Skip(1)) {
			int eq = part.IndexOf('=');
			if (eq > 0) {
				args[part.Substring(0, eq)] = part.Substring(eq + 1);
			}
		}
		string id = args.ContainsKey("id") ? args["id"] : null;
		PlayerRecord player = id != null && players.ContainsKey(id) ? players[id] : null;
		switch (parts[0]) {
		case "getNameExist": return players.Values.Any(p => p.name == args["name"]) ? "true" : "false";
		case "addPlayer": return addPlayer(args);
		case "getTime": return timeText(DateTime.Now);
		case "getQuest": return getQuest();
		case "getQuestById": return getQuestById(args);
		case "getRank": return getRank(args);
		case "getRankById": return getRankById(args);
		}
		if (player == null) {
			return "null";
		}
		switch (parts[0]) {
		case "getData": return Json.Write(player);
		case "getMail": return Json.Write(mails.Where(m => m.mail_to == id || m.mail_to == "all").ToArray());
		case "getStamina": return stamina(player).ToString();
		case "staminaDecr": return staminaDecr(player, number(args, "amount"));
		case "goldIncr": return goldIncr(player, number(args, "amount"));
		case "addExp": return addExp(player, number(args, "exp"));
		case "addRank": return addRank(player, args);
		case "activateChara": return activate(player, player.characters, number(args, "charaid"), number(args, "cost"));
		case "activateWeapon": return activate(player, player.vmgs, number(args, "weaponid"), number(args, "cost"));
		}
		return call.refuse(404, "unknown command");
	}

	static int number(Dictionary<string, string> args, string key)
	{
		int value;
		return args.ContainsKey(key) && int.TryParse(args[key], out value) ? value : 0;
	}

	string addPlayer(Dictionary<string, string> args)
	{
		string id = args.ContainsKey("id") ? args["id"] : string.Empty;
		string name = args.ContainsKey("name") ? args["name"] : string.Empty;
		string invitedBy = args.ContainsKey("invited_by") ? args["invited_by"] : string.Empty;
		if (id == string.Empty || name == string.Empty || players.ContainsKey(id) || players.Values.Any(p => p.name == name)) {
			return "null";
		}
		if (invitedBy != string.Empty && !players.Values.Any(p => p.invite_code == invitedBy)) {
			return "null";
		}
		PlayerRecord player = new PlayerRecord { playerid = id, name = name, invited_by = invitedBy,
			stamina_prev_time = timeText(DateTime.Now), invite_code = newInviteCode() };
		players[id] = player;
		return Json.Write(player);
	}

	string newInviteCode()
	{
		const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
		string code;
		do {
			code = new string(Enumerable.Range(0, 10).Select(i => letters[random.Next(letters.Length)]).ToArray());
		} while (players.Values.Any(p => p.invite_code == code));
		return code;
	}

	public int stamina(PlayerRecord player)
	{
		int minutes = (int)(DateTime.Now - parseTime(player.stamina_prev_time)).TotalMinutes;
		return Math.Min(player.stamina_prev_num + minutes / staminaRestoreUnit, player.stamina_max);
	}

	string staminaDecr(PlayerRecord player, int amount)
	{
		int now = stamina(player);
		if (amount < 0 || now < amount) {
			return "null";
		}
		player.stamina_prev_num = now - amount;
		player.stamina_prev_time = timeText(DateTime.Now);
		return Json.Write(player);
	}

	string goldIncr(PlayerRecord player, int amount)
	{
		if (player.gold + amount < 0) {
			return "null";
		}
		player.gold += amount;
		return Json.Write(player);
	}

	string addExp(PlayerRecord player, int exp)
	{
		if (exp < 0) {
			return "null";
		}
		player.playerexp += exp;
		while (player.playerexp >= expForLevel(player.playerlevel + 1)) {
			player.playerlevel++;
		}
		player.playerexpnext = expForLevel(player.playerlevel + 1);
		return Json.Write(player);
	}

	string activate(PlayerRecord player, int[] slots, int index, int cost)
	{
		if (index < 0 || index >= slots.Length || cost < 0 || player.gold < cost) {
			return "null";
		}
		player.gold -= cost;
		slots[index]++;
		return Json.Write(player);
	}

	string addRank(PlayerRecord player, Dictionary<string, string> args)
	{
		double cleartime;
		double.TryParse(args.ContainsKey("cleartime") ? args["cleartime"] : "0", NumberStyles.Float, CultureInfo.InvariantCulture, out cleartime);
		RankRecord rank = new RankRecord {
			rankingid = (ranks.Count + 1).ToString(), playerid = player.playerid, playername = player.name,
			missionid = args.ContainsKey("missionid") ? args["missionid"] : "0", iscleared = number(args, "iscleared") == 1,
			time = DateTime.Now, score = number(args, "score"), cleartime = cleartime, killnum = number(args, "killnum"),
			killsupportnum = number(args, "killsupportnum"), continuetimes = number(args, "continuetimes"),
			teammates = args.ContainsKey("teammates") ? args["teammates"] : string.Empty, isonline = number(args, "isonline") == 1
		};
		ranks.Add(rank);
		return rank.rankingid;
	}

	// The ranking of a mission (online or offline) over the last days: its cleared runs, best score first.
	List<RankRecord> ranking(Dictionary<string, string> args)
	{
		string mission = args.ContainsKey("missionid") ? args["missionid"] : null;
		DateTime since = DateTime.Now.AddDays(-number(args, "days"));
		bool online = number(args, "isonline") == 1;
		return ranks.Where(r => r.iscleared && r.missionid == mission && r.isonline == online && r.time >= since)
			.OrderByDescending(r => r.score).ThenBy(r => r.time).ToList();
	}

	string getRank(Dictionary<string, string> args)
	{
		List<RankRecord> list = ranking(args);
		return list.Count == 0 ? "null" : string.Join("<BR>", list.Take(50).Select((r, i) => r.line(i + 1)));
	}

	string getRankById(Dictionary<string, string> args)
	{
		List<RankRecord> list = ranking(args);
		int index = list.FindIndex(r => r.rankingid == (args.ContainsKey("rankingid") ? args["rankingid"] : null));
		return index < 0 ? "null" : list[index].line(index + 1);
	}

	IEnumerable<QuestRecord> openQuests()
	{
		DateTime now = DateTime.Now;
		return quests.Where(q => q.start <= now && now <= q.end);
	}

	string getQuest()
	{
		List<string> lines = openQuests().Select(q => q.line()).ToList();
		return string.Join("<BR>", lines);
	}

	string getQuestById(Dictionary<string, string> args)
	{
		QuestRecord quest = openQuests().FirstOrDefault(q => q.id == number(args, "id"));
		return quest == null ? string.Empty : quest.line();
	}
}
