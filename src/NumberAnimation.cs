using UnityEngine;

public static class NumberAnimation {

	/// <summary>
	/// Shows from on the label, then after delay counts it up (or down) to to over interval seconds.
	/// </summary>
	public static void startAnimation(GameObject label, int from, int to, float interval, float delay) {
		UILabel text = label.GetComponent<UILabel>();
		text.text = from.ToString();
		SimpleTimer.setTimer(delay, () => {
			CyclicTimer.setCyclicTimer(interval, t => {
				float rate = interval > 0 ? Mathf.Min(t / interval, 1f) : 1f;
				text.text = Mathf.RoundToInt(from + (to - from) * rate).ToString();
			});
		});
	}
}
