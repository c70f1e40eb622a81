// Stand-in for the item gacha's API (ItemGatyaUIEffect, ItemGatyaManager): on api.gatya.game.example /get/{gatya} a
// gacha's names, prices (coins, gold, tickets) and picture addresses, and /logo/{gatya} its logo picture; on
// api.guild.game.example, for a player of the guild API, /gatya/{gatya}/{player} a draw paid in coins (in gold when the
// gacha's coin price is 0) and /ticketGatya/{gatya}/{player} one paid in tickets. A draw picks one of the gacha's items by
// its weight and adds it to the player's items; an item the player owns already is paid back with half the coin price,
// given in the answer as "coin". Too few coins, gold or tickets is refused with 400.
using System;
using System.Collections.Generic;
using System.Linq;

public class GatyaApi
{
	public const string INFO_HOST = "api.gatya.game.example";

	public class Gatya
	{
		public string id;
		public Dictionary<string, string> names = new Dictionary<string, string>();
		public int coin;
		public int gold;
		public int ticket;
		// The logo picture (SVG text).
		public string logo;
		// Item id (as in the game's asset data) and its weight.
		public Dictionary<string, int> items = new Dictionary<string, int>();
	}

	public Dictionary<string, Gatya> gatyas = new Dictionary<string, Gatya> {
		{ "Medieval", new Gatya {
			id = "Medieval",
			names = new Dictionary<string, string> { { "ja", "中世" }, { "en", "Medieval" }, { "es", "Medieval" }, { "ko", "중세" }, { "zh", "中世纪" } },
			coin = 3000, gold = 0, ticket = 1,
			logo = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"256\" height=\"64\"><text x=\"8\" y=\"44\">Medieval</text></svg>",
			items = new Dictionary<string, int> { { "cap_red", 40 }, { "cape_green", 30 }, { "cap_blue", 20 }, { "axe_iron", 10 } }
		} },
		{ "Royal", new Gatya {
			id = "Royal",
			names = new Dictionary<string, string> { { "ja", "王家" }, { "en", "Royal" }, { "es", "Real" }, { "ko", "왕가" }, { "zh", "王室" } },
			coin = 0, gold = 5, ticket = 1,
			logo = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"256\" height=\"64\"><text x=\"8\" y=\"44\">Royal</text></svg>",
			items = new Dictionary<string, int> { { "cape_green", 50 }, { "axe_iron", 50 } }
		} }
	};
	public Random random = new Random();

	GameApi game;
	GuildApi guild;

	public GatyaApi(GameApi game, GuildApi guild)
	{
		this.game = game;
		this.guild = guild;
	}

	public string HandleInfo(Call call)
	{
		string[] path = call.path.Trim('/').Split('/');
		Gatya g = path.Length == 2 && gatyas.ContainsKey(path[1]) ? gatyas[path[1]] : null;
		if (g == null) {
			return call.refuse(404, "not found");
		}
		if (path[0] == "logo") {
			return g.logo;
		}
		if (path[0] != "get") {
			return call.refuse(404, "not found");
		}
		string picture = "https://" + INFO_HOST + "/logo/" + g.id;
		return Json.Write(new {
			g.id, name_ja = g.names["ja"], name_en = g.names["en"], name_es = g.names["es"], name_ko = g.names["ko"], name_zh = g.names["zh"],
			g.coin, g.gold, g.ticket, pic = picture, logo = picture
		});
	}

	public string HandleDraw(Call call)
	{
		string[] path = call.path.Trim('/').Split('/');
		if (path.Length != 3 || call.method != "POST" || (path[0] != "gatya" && path[0] != "ticketGatya") || !gatyas.ContainsKey(path[1])) {
			return call.refuse(404, "not found");
		}
		GuildUser u = guild.user(path[2]);
		if (u == null) {
			return call.refuse(404, "unknown player");
		}
		if (call.field("userId") != u.id) {
			return call.refuse(403, "not this player");
		}
		Gatya g = gatyas[path[1]];
		PlayerRecord player = guild.playerOf(u);
		if (path[0] == "ticketGatya") {
			if (u.gatyaTicket < g.ticket) {
				return call.refuse(400, "not enough tickets");
			}
			u.gatyaTicket -= g.ticket;
		} else if (g.coin > 0) {
			if (u.coins < g.coin) {
				return call.refuse(400, "not enough coins");
			}
			u.coins -= g.coin;
		} else {
			if (player.gold < g.gold) {
				return call.refuse(400, "not enough gold");
			}
			player.gold -= g.gold;
		}
		string item = draw(g);
		if (u.itemAll.Contains(item)) {
			u.coins += g.coin / 2;
			return Json.Write(new { name = item, coin = g.coin / 2 });
		}
		u.itemAll.Add(item);
		return Json.Write(new { name = item });
	}

	string draw(Gatya g)
	{
		int now = random.Next(g.items.Values.Sum());
		foreach (var item in g.items) {
			now -= item.Value;
			if (now < 0) {
				return item.Key;
			}
		}
		return g.items.Keys.Last();
	}
}
