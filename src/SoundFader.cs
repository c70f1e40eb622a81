using UnityEngine;

public static class SoundFader {

	/// <summary>
	/// Moves the source's volume from from to to over duration seconds of real time.
	/// </summary>
	public static void fadeSound(AudioSource source, float from, float to, float duration) {
		source.volume = from;
		CyclicTimer.setCyclicTimer(duration, t => {
			source.volume = from + (to - from) * Mathf.Min(t / duration, 1f);
		});
	}
}
