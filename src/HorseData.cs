/*
 * Horse parameter record. Load fetches the list from the server through GuildConnecter.client,
 * stores it statically, then calls callback, or calls failed on an HTTP error.
 */
using System;
using UnityEngine;

public class HorseData {
	public int type { get; set; }
	public string name { get; set; }
	public string englishName { get; set; }
	public int speed { get; set; }
	public int steer { get; set; }
	public int accel { get; set; }
	public int brake { get; set; }
	public int drift { get; set; }
	public int stamina { get; set; }
	public float stamina_offset { get; set; }
	public float stamina_restore_ratio { get; set; }

	//static program
	private static ListX<HorseData> datas;

	public static void Load (Action callback, Action failed) {
		GuildConnecter.client.Get("/horses/datalist", null,
		                          new Action<string>(s => {
			Debug.Log("[HorseData] Succeed:" + s);
			datas = KSParser.Parse(s).ToArray().Map(o => o.ToObject<HorseData>());
			callback();
		}),
		                          new Action<GAuth.Client.HTTPError>(e => {
			Debug.LogError("[HorseData:Load] Error:" + e.body);
			failed();
		}));
	}

	/// <summary>
	/// The type value is used directly as a list position. Before Load succeeds, this logs an error
	/// and returns null.
	/// </summary>
	public static HorseData GetParamFromType (int type) {
		if(datas == null){
			Debug.LogError("[HorseData] Please call Load() when scene loading.");
			return null;
		}
		//場外募乱の恐れが！！
		return datas[type];
	}
}
