// A quest (a mission offered for a time) the game API keeps; written as the comma-separated line Mission.MissionData reads.
using System;

public class QuestRecord
{
	public int id;
	public bool isOnlineEnabled = true;
	public bool isOfflineEnabled = true;
	public int stamina;
	public string name;
	public string summary;
	public string detail;
	public string client;
	public int stageNo;
	public int timeMinutes;
	public int rewardCoin;
	public int rewardExp;
	public bool isGoldGettable;
	public string rewardSummary;
	public string rewardItems;
	public int titanNum;
	public string gameData;
	public string story;
	public DateTime start;
	public DateTime end;

	public string line()
	{
		return string.Join(",", id, "true", text(isOnlineEnabled), text(isOfflineEnabled), stamina, name, summary, detail, client, stageNo,
			timeMinutes, rewardCoin, rewardExp, text(isGoldGettable), rewardSummary, rewardItems, titanNum, gameData, story,
			GameApi.timeText(start), GameApi.timeText(end));
	}

	// A quest from the line that line() writes.
	public static QuestRecord read(string line)
	{
		string[] f = line.Split(',');
		return new QuestRecord { id = int.Parse(f[0]), isOnlineEnabled = f[2] == "true", isOfflineEnabled = f[3] == "true", stamina = int.Parse(f[4]),
			name = f[5], summary = f[6], detail = f[7], client = f[8], stageNo = int.Parse(f[9]), timeMinutes = int.Parse(f[10]),
			rewardCoin = int.Parse(f[11]), rewardExp = int.Parse(f[12]), isGoldGettable = f[13] == "true", rewardSummary = f[14],
			rewardItems = f[15], titanNum = int.Parse(f[16]), gameData = f[17], story = f[18], start = GameApi.parseTime(f[19]),
			end = GameApi.parseTime(f[20]) };
	}

	static string text(bool b)
	{
		return b ? "true" : "false";
	}
}
