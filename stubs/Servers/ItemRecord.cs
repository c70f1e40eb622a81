// An item that lies on the outdoor field or drops from titans (DroppedItemData), from level band minLevel up.
public class ItemRecord
{
	public int id;
	public string name;
	public string englishName;
	public int coinValue;
	public int minLevel;
}
