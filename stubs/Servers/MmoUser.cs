// A player on the MMO field: the write connection it sends commands on, the read connection it receives on, and the
// field position it last sent (POS x z).
public class MmoUser
{
	public string id;
	public string address;
	public float x;
	public float z;
	public MmoConnection write;
	public MmoConnection read;

	public void Send(string line)
	{
		if (read != null) {
			read.Send(line);
		}
	}
}
