// Stand-in for UnityEngine.AudioSource (Unity 4.x engine): Play sets isPlaying, Stop clears it.
namespace UnityEngine
{
	/// <summary>
	/// Play(delay) ignores the delay and PlayClipAtPoint does nothing, unlike Unity, which waits
	/// before playing and plays the clip at the point.
	/// </summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool isPlaying { get; private set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float pitch { get; set; } = 1f;
		public float volume { get; set; } = 1f;
		public float time { get; set; }
		public bool playOnAwake { get; set; } = true;
		public AudioClip lastPlayedOneShot { get; private set; }

		public void Play() { isPlaying = true; time = 0f; }
		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { lastPlayedOneShot = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastPlayedOneShot = clip; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}
}
