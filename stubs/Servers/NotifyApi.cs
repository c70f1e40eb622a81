// Stand-in for the push notification server's "/register": keeps each known player's device token, type and language.
using System.Collections.Generic;

public class NotifyApi
{
	public class Device
	{
		public string token;
		public string type;
		public string lang;
	}

	// Player id -> the device registered last.
	public Dictionary<string, Device> devices = new Dictionary<string, Device>();

	GameApi game;

	public NotifyApi(GameApi game)
	{
		this.game = game;
	}

	public string Handle(Call call)
	{
		string player = call.field("player_id");
		string token = call.field("device_token");
		if (call.method != "POST" || player == null || string.IsNullOrEmpty(token)) {
			return call.refuse(400, "player_id and device_token are needed");
		}
		if (!game.players.ContainsKey(player)) {
			return call.refuse(404, "unknown player");
		}
		devices[player] = new Device { token = token, type = call.field("device_type"), lang = call.field("lang") };
		return "registered";
	}
}
