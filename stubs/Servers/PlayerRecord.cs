// A player the game API keeps; written as the game's Server.Player.PlayerJSON.
public class PlayerRecord
{
	public const int SLOTS = 50;

	public string playerid;
	public string name;
	public int playerlevel = 1;
	public int playerexp;
	public int playerexpnext = GameApi.expForLevel(2);
	public int gold;
	public int counter;
	public int stamina_max = 20;
	public int stamina_prev_num = 20;
	public string stamina_prev_time;
	public int[] characters = new int[SLOTS];
	public int[] vmgs = new int[SLOTS];
	public string invite_code;
	public string invited_by = string.Empty;

	public PlayerRecord()
	{
		characters[0] = 1;
		vmgs[0] = 1;
	}
}
