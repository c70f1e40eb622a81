/*
 * Top tab of the outdoor menu: Show snapshots the report's elapsed time and the real clock, then
 * fetches the daily mission and fills its sentence, progress and reward labels in Japanese or
 * English. While the tab is in front, Update advances the elapsed label from that snapshot and,
 * unless the mission is cleared, counts down to the next day; Dismiss stops this.
 */
using UnityEngine;
using System;

public class OITop : OIComponent {
	
	float time;

	bool isFront;
	float frontedTime;

	bool clear;
	
	public override void Show() {
		time = OutdoorReport.Report.time;
		isFront = true;
		frontedTime = Time.realtimeSinceStartup;

		GuildConnecter.client.Get("/dailyMission/" + GuildAccount.PlayerId, GuildConnecter.AppendToken(), s => {
			var psv = KSParser.Parse(s);

			clear = psv.Get("currentNum").ToInt() >= psv.Get("mission").Get("num").ToInt();

			var lang = LanguageManager.nowLanguage == LanguageManager.LANG_JA ? "Ja" : "En";

			transform.FindChild("daily").FindChild("sentence").GetComponent<UILabel>().text		= psv.Get("text" + lang).ToString();

			if (clear)
				transform.FindChild("daily").FindChild("process").GetComponent<UILabel>().text		= "CLEARED";
			else
				transform.FindChild("daily").FindChild("process").GetComponent<UILabel>().text		= psv.Get("currentNum").ToInt() + "/" + psv.Get("mission").Get("num").ToInt();
			transform.FindChild("daily").FindChild("reward").GetComponent<UILabel>().text		= LanguageManager.getString(230) + " " + psv.Get("rewardText" + lang).ToString();
		});
	}

	public void Update() {
		if (isFront) {
			// Report time plus real seconds since Show, so 100 at show time and 25 seconds later
			// shows 00:02:05.
			var n	= Mathf.RoundToInt(time + Time.realtimeSinceStartup - frontedTime);
			transform.FindChild("time").FindChild("sentence").GetComponent<UILabel>().text		= (secToString(n));

			if (clear)
				transform.FindChild("daily").FindChild("time").GetComponent<UILabel>().text	= "";
			else {
				var now	= System.DateTime.UtcNow.AddHours(9);
				// Seconds left until midnight on UTC shifted by nine hours; 22:00 on that clock
				// leaves 7200.
				var nu	= Mathf.RoundToInt(86400 - (float)now.TimeOfDay.TotalSeconds);
				transform.FindChild("daily").FindChild("time").GetComponent<UILabel>().text		= LanguageManager.getString(24) + " " + secToString(nu);
			}
		}
	}
	
	public override void Dismiss() {
		isFront = false;
	}



	static string secToString(int second) {
		// Hours do not wrap at 24, so 90061 seconds formats as 25:01:01.
		int s	= second % 60;
		int m	= (second % 3600) / 60;
		int h	= second / 3600;
		
		return string.Format("{0:D2}:{1:D2}:{2:D2}", h, m, s);
	}
}
