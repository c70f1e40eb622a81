// Stand-in for "status/mmo": whether the outdoor MMO field is open, and the notice per language when it is not.
using System.Collections.Generic;

public class StatusApi
{
	public bool mmoOpen = true;
	// Language name (as LanguageManager.LANG_NAMES) -> notice shown while the field is closed.
	public Dictionary<string, string> notices = new Dictionary<string, string> {
		{ "ja", "メンテナンス中です" }, { "en", "Under maintenance" }
	};

	public string Handle(Call call)
	{
		Dictionary<string, string> answer = new Dictionary<string, string>();
		answer["status"] = mmoOpen ? "ok" : "maintenance";
		if (!mmoOpen) {
			foreach (var notice in notices) {
				answer["message_" + notice.Key] = notice.Value;
			}
		}
		return Json.Write(answer);
	}
}
