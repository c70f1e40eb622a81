// Stand-in for NGUI's BetterList<T> (NGUI 3.0-3.6): a growable list that UIGrid.GetChildList returns.
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
	public T[] buffer = new T[0];
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add (T item)
	{
		// The first growth gives 8 slots here; NGUI allocates at least 32.
		if (size == buffer.Length) System.Array.Resize(ref buffer, size == 0 ? 8 : size * 2);
		buffer[size++] = item;
	}

	public void Clear () { size = 0; }

	public T[] ToArray ()
	{
		T[] list = new T[size];
		System.Array.Copy(buffer, list, size);
		return list;
	}

	public IEnumerator<T> GetEnumerator ()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	IEnumerator IEnumerable.GetEnumerator () { return GetEnumerator(); }
}
