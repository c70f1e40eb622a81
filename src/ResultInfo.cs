/// <summary>
/// What the result screen shows of a finished mission: the rank before and after, and the
/// points for titans killed and assisted.
/// </summary>
public class ResultInfo
{
	public bool isClear;
	public int prevRank;
	public int prevPoint;
	public int prevNext;
	public int playerlevel;
	public int playerexp;
	public int playerexpnext;
	public int tobatsuNum;
	public int tobatsuPoint;
	public int tobatsuHosaNum;
	public int tobatsuHosaPoint;

	public ResultInfo (bool isClear, int prevRank, int prevPoint, int prevNext, int playerlevel, int playerexp, int playerexpnext,
	                   int tobatsuNum, int tobatsuPoint, int tobatsuHosaNum, int tobatsuHosaPoint)
	{
		this.isClear = isClear;
		this.prevRank = prevRank;
		this.prevPoint = prevPoint;
		this.prevNext = prevNext;
		this.playerlevel = playerlevel;
		this.playerexp = playerexp;
		this.playerexpnext = playerexpnext;
		this.tobatsuNum = tobatsuNum;
		this.tobatsuPoint = tobatsuPoint;
		this.tobatsuHosaNum = tobatsuHosaNum;
		this.tobatsuHosaPoint = tobatsuHosaPoint;
	}
}
