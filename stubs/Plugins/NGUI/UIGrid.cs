// Stand-in for NGUI's UIGrid (3.0-3.6): lays its active children out in cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow;

	public BetterList<Transform> GetChildList ()
	{
		BetterList<Transform> list = new BetterList<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}

	/// <summary>
	/// One row or column only: no maxPerLine wrap or sorting as in NGUI.
	/// </summary>
	public void Reposition ()
	{
		repositionNow = false;
		int i = 0;
		foreach (Transform t in GetChildList())
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * i, 0f, z)
				: new Vector3(0f, -cellHeight * i, z);
			i++;
		}
	}

	void Update ()
	{
		if (repositionNow) Reposition();
	}
}
