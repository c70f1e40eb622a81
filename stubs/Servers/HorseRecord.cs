// One kind of horse of the outdoor field, in the fields of the game's HorseData; its type is its place in the list.
public class HorseRecord
{
	public int type;
	public string name;
	public string englishName;
	public int speed;
	public int steer;
	public int accel;
	public int brake;
	public int drift;
	public int stamina;
	public float stamina_offset;
	public float stamina_restore_ratio;
}
