using System;

public static class TupleUtility {

	/// <summary>
	/// Pairs the items at the same index; the longer list's extra items are left out.
	/// </summary>
	public static ListX<Tuple<A, B>> Zip<A, B>(ListX<A> first, ListX<B> second) {
		ListX<Tuple<A, B>> pairs = new ListX<Tuple<A, B>>();
		for (int i = 0; i < first.Count && i < second.Count; i++) {
			pairs.Add(new Tuple<A, B>(first[i], second[i]));
		}
		return pairs;
	}
}
