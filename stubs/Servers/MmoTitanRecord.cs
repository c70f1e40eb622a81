// A titan the MMO server puts on the field, in the fields of the game's MMOTitan (its KSParser JSON rides on RECVMAKE).
public class MmoTitanRecord
{
	public string id;
	public string initdata;
	public int level;
	public int levelBand;
	public string prefabPath;
	public string name;
	public string englishName;
	public int score;
}
