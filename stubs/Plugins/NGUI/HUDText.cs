// Stand-in for HUD Text's HUDText: keeps the entries added to it and when each one goes.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
	public class Entry
	{
		public string text;
		public Color color;
		public float hideTime;
	}

	public List<Entry> entries = new List<Entry>();

	public bool isVisible { get { return entries.Count != 0; } }

	public void Add (object obj, Color c, float stayDuration)
	{
		Entry e = new Entry();
		e.text = obj == null ? "" : obj.ToString();
		e.color = c;
		e.hideTime = Time.time + stayDuration;
		entries.Add(e);
	}

	void Update ()
	{
		entries.RemoveAll(e => e.hideTime < Time.time);
	}
}
