using System.Collections.Generic;

/// <summary>
/// Material item master data. An item's id is its slot in the players' item counts; names and
/// explanations come from the text resource "item_&lt;lang&gt;", one "name/explain" line per id.
/// </summary>
public class ItemParameter
{
	public string name;
	public string explain;

	public ItemParameter (int index)
	{
		string[] lines = ScreenUtil.arrayWithRemovingEmpty (ScreenUtil.sepalateByEnter (ScreenUtil.loadText ("item_" + LanguageManager.LANG_NAMES [LanguageManager.nowLanguage])));
		string[] s = lines [index].Split ("/".ToCharArray ());
		name = s [0];
		explain = s [1];
	}

	/// <summary>
	/// Item counts indexed by item id, at least ITEM_NUM_MAX long.
	/// </summary>
	public class ItemList
	{
		public int[] list;

		public ItemList (int[] counts)
		{
			list = new int[System.Math.Max (counts.Length, BasicParameter.ITEM_NUM_MAX)];
			counts.CopyTo (list, 0);
		}

		public ItemList (AbstractItem[] items) : this (new int[0])
		{
			foreach (AbstractItem item in items) {
				if (item.id >= 0) {
					list [item.id] += item.count;
				}
			}
		}

		/// <summary>
		/// Counts below zero, left by spending more than was owned, become zero.
		/// </summary>
		public ItemList removeMisusElement ()
		{
			int[] counts = (int[])list.Clone ();
			for (int i = 0; i < counts.Length; i++) {
				counts [i] = System.Math.Max (counts [i], 0);
			}
			return new ItemList (counts);
		}

		public static ItemList operator + (ItemList a, ItemList b)
		{
			return combine (a, b, 1);
		}

		public static ItemList operator - (ItemList a, ItemList b)
		{
			return combine (a, b, -1);
		}

		static ItemList combine (ItemList a, ItemList b, int sign)
		{
			int[] counts = new int[System.Math.Max (a.list.Length, b.list.Length)];
			a.list.CopyTo (counts, 0);
			for (int i = 0; i < b.list.Length; i++) {
				counts [i] += sign * b.list [i];
			}
			return new ItemList (counts);
		}
	}

	/// <summary>
	/// Rewards rolled on the first GetReward, the same ones after: for every added item a count within
	/// its range, rounded to the nearest whole number (a range 0 to 0.7 gives one item about a third of
	/// the time).
	/// </summary>
	public class RewardItems
	{
		List<KeyValuePair<int, Range>> items = new List<KeyValuePair<int, Range>> ();
		ItemList reward;

		public void AddItem (int itemId, Range count)
		{
			items.Add (new KeyValuePair<int, Range> (itemId, count));
		}

		public ItemList GetReward ()
		{
			if (reward != null) {
				return reward;
			}
			reward = new ItemList (new int[0]);
			foreach (KeyValuePair<int, Range> item in items) {
				reward.list [item.Key] += UnityEngine.Mathf.RoundToInt (item.Value.RandomValue);
			}
			return reward;
		}
	}

	/// <summary>
	/// One reward item by its code "id" or "id:count"; an empty code stands for no item.
	/// </summary>
	public class AbstractItem
	{
		public int id = -1;
		public int count;

		public AbstractItem (string code)
		{
			if (code == string.Empty) {
				return;
			}
			string[] s = code.Split (":".ToCharArray ());
			id = int.Parse (s [0]);
			count = s.Length > 1 ? int.Parse (s [1]) : 1;
		}
	}
}
