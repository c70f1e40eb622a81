// Stand-in for the portal login behind PostConnector's "user/appauth": a portal account (id and password) is joined to the
// game player who posts it. Answers "true" or "false".
using System.Collections.Generic;

public class PortalApi
{
	// Portal account id -> password.
	public Dictionary<string, string> accounts = new Dictionary<string, string>();
	// Game player id -> the portal account it is joined to.
	public Dictionary<string, string> joined = new Dictionary<string, string>();

	GameApi game;

	public PortalApi(GameApi game)
	{
		this.game = game;
	}

	public string Handle(Call call)
	{
		string id = call.field("id");
		string pass = call.field("pass");
		string playerid = call.field("playerid");
		if (call.method != "POST" || id == null || playerid == null || !game.players.ContainsKey(playerid)) {
			return "false";
		}
		if (!accounts.ContainsKey(id) || accounts[id] != pass) {
			return "false";
		}
		joined[playerid] = id;
		return "true";
	}
}
