using UnityEngine;

/// <summary>
/// The black cover shown while the outdoor field is made or left; only one is shown at a time.
/// </summary>
public static class BlackLoading {

	static GameObject cover;

	public static void Show(float interval) {
		float from = 0f;
		if (cover == null) {
			cover = (GameObject)Object.Instantiate(Resources.Load("BlackLoading"));
		} else {
			from = cover.GetComponent<UIWidget>().alpha;
		}
		ScreenUtil.fadeUI(cover, interval, 0f, from, 1f, true);
	}

	/// <summary>
	/// Fades the cover out and destroys it; nothing happens when none is shown.
	/// </summary>
	public static void Dismiss(float interval) {
		if (cover == null) {
			return;
		}
		GameObject dismissing = cover;
		cover = null;
		ScreenUtil.fadeUI(dismissing, interval, 0f, dismissing.GetComponent<UIWidget>().alpha, 0f, true);
		SimpleTimer.setTimer(interval, () => Object.Destroy(dismissing));
	}
}
