// An object made on the MMO field (SENDMAKE, or a titan the server makes): its prefab, owner, last position and the
// make data ("position,rotation") a newcomer receives; titan is the MMOTitan JSON of a titan, else null.
public class MmoThing
{
	public string id;
	public string fileName;
	public string ownerId;
	public float x;
	public float z;
	public string data;
	public string titan;
	public MmoTitanRecord titanRecord;

	public string MakeLine()
	{
		string line = "RECVMAKE " + id + " " + fileName + " " + ownerId + " " + data;
		return titan == null ? line : line + " " + titan;
	}
}
