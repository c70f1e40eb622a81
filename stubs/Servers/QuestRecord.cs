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

	static string text(bool b)
	{
		return b ? "true" : "false";
	}
}
