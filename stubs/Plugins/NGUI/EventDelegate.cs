// Stand-in for NGUI's EventDelegate: the callback lists of UIButton.onClick and UIPopupList.onChange.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback ();

	Callback mCallback;

	public EventDelegate (Callback call) { mCallback = call; }

	public void Execute ()
	{
		if (mCallback != null) mCallback();
	}

	public static EventDelegate Add (List<EventDelegate> list, Callback callback)
	{
		// Duplicates are added here; NGUI returns the entry already listed.
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray()) del.Execute();
	}
}
