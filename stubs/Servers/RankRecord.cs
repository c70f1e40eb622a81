// One played mission as addRank stores it; written as the line RankingManager.toRanking reads.
using System;
using System.Globalization;

public class RankRecord
{
	public string rankingid;
	public string playerid;
	public string playername;
	public string missionid;
	public bool iscleared;
	public DateTime time;
	public int score;
	public double cleartime;
	public int killnum;
	public int killsupportnum;
	public int continuetimes;
	public string teammates;
	public bool isonline;

	public string line(int rank)
	{
		return string.Join(",", rank, rankingid, playerid, playername, missionid, iscleared ? 1 : 0, GameApi.timeText(time),
			score, cleartime.ToString(CultureInfo.InvariantCulture), killnum, killsupportnum, continuetimes, teammates);
	}
}
