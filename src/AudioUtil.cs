using UnityEngine;

public static class AudioUtil {

	/// <summary>
	/// Fades the object's sound out and stops it; its volume is then put back, so that a later
	/// Play is heard at the old level.
	/// </summary>
	public static void fadeOut(GameObject obj, float duration) {
		AudioSource source = obj.GetComponent<AudioSource>();
		float volume = source.volume;
		CyclicTimer.setCyclicTimer(duration, t => {
			if (t < duration) {
				source.volume = volume * (1f - t / duration);
			} else {
				source.Stop();
				source.volume = volume;
			}
		});
	}

	/// <summary>
	/// Fades from's sound out while to's sound starts and fades in to its own volume.
	/// </summary>
	public static void crossfade(GameObject from, GameObject to, float duration) {
		fadeOut(from, duration);
		AudioSource source = to.GetComponent<AudioSource>();
		SoundFader.fadeSound(source, 0f, source.volume, duration);
		if (!source.isPlaying) {
			source.Play();
		}
	}
}
