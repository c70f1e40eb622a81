// A room of the Photon cloud stand-in: its players in the order they came (the first is the master), the objects made in it
// (their INSTANTIATE lines, for those who join later) and its custom properties as the clients' tokens.
using System;
using System.Collections.Generic;
using System.Linq;

public class PhotonRoomRecord
{
	public string name;
	public bool open;
	public bool visible;
	public int maxPlayers;
	public int lastActor;
	public List<PhotonClient> players = new List<PhotonClient>();
	public List<string> made = new List<string>();
	public Dictionary<string, string> properties = new Dictionary<string, string>();

	public bool isFull { get { return maxPlayers > 0 && players.Count >= maxPlayers; } }

	// "key=token" pairs; the null token removes its key, as on the Photon server.
	public void SetProperties(IEnumerable<string> pairs)
	{
		foreach (string pair in pairs) {
			string[] kv = pair.Split('=');
			if (kv[1] == "~") {
				properties.Remove(kv[0]);
			} else {
				properties[kv[0]] = kv[1];
			}
		}
	}

	public bool Matches(IEnumerable<string> pairs)
	{
		return pairs.All(pair => properties.GetValueOrDefault(pair.Split('=')[0], "~") == pair.Split('=')[1]);
	}

	public string Text()
	{
		return string.Join(" ", new[] { "ROOM", Uri.EscapeDataString(name), open.ToString().ToLower(), visible.ToString().ToLower(), maxPlayers.ToString(),
			players.Count.ToString(), players.Count == 0 ? "0" : players[0].actor.ToString() }.Concat(properties.Select(p => p.Key + "=" + p.Value)));
	}
}
