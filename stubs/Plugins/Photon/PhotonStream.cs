// Stand-in for Photon PUN's PhotonStream: the values a view writes in OnPhotonSerializeView, or reads back.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Writing appends values and reading returns them in order; wrong-mode calls are silently ignored
/// here, where PUN logs an error.
/// </summary>
public class PhotonStream
{
	bool write;
	List<object> data;
	int current;

	public PhotonStream (bool write, object[] incoming)
	{
		this.write = write;
		data = incoming == null ? new List<object>() : new List<object>(incoming);
	}

	public bool isWriting { get { return write; } }
	public bool isReading { get { return !write; } }
	public int Count { get { return data.Count; } }

	public object[] ToArray () { return data.ToArray(); }

	public void SendNext (object obj)
	{
		if (write) data.Add(obj);
	}

	public object ReceiveNext ()
	{
		if (write || current >= data.Count) return null;
		return data[current++];
	}

	void Pass<T> (ref T value)
	{
		if (write) data.Add(value);
		else if (current < data.Count) value = (T)data[current++];
	}

	public void Serialize (ref bool value) { Pass(ref value); }
	public void Serialize (ref int value) { Pass(ref value); }
	public void Serialize (ref float value) { Pass(ref value); }
	public void Serialize (ref string value) { Pass(ref value); }
	public void Serialize (ref Vector3 value) { Pass(ref value); }
	public void Serialize (ref Quaternion value) { Pass(ref value); }
}
