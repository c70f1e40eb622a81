/*
 * Creates a ranking record filled with the local player's id and name, with bombe set to 1;
 * lastResult is a static slot that stays null until assigned.
 */
using UnityEngine;

public class Result {
	public static Result lastResult = null;
	public Server.Ranking rank;
	public int bombe =1;

	public Result() {
		rank = new Server.Ranking();
		rank.playerid = Server.Player.myPlayer().playerid;
		rank.playername = Server.Player.myPlayer().name;
		
	}
}
