// Stand-in for the push notification server's "/register": keeps the device token, type and language of each player known to
// the guild API by its guild account's id (GuildAccount.PlayerId), which the game sends.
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

	GuildApi guild;

	public NotifyApi(GuildApi guild)
	{
		this.guild = guild;
	}

	public string Handle(Call call)
	{
		string player = call.field("player_id");
		string token = call.field("device_token");
		if (call.method != "POST" || player == null || string.IsNullOrEmpty(token)) {
			return call.refuse(400, "player_id and device_token are needed");
		}
		if (!guild.users.ContainsKey(player)) {
			return call.refuse(404, "unknown player");
		}
		devices[player] = new Device { token = token, type = call.field("device_type"), lang = call.field("lang") };
		return "registered";
	}
}
