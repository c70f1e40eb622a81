// Stand-in for UnityEngine.ParticleSystem (Unity 4.x engine): keeps its values; Play and Stop set isPlaying.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public bool loop { get; set; } = true;
		public Color startColor { get; set; } = Color.white;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public float duration { get; set; } = 5f;
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }
		public bool isStopped { get { return !isPlaying; } }
		/// <summary>
		/// No particles exist in this stub: particleCount is always 0 and Emit and Clear do
		/// nothing, unlike Unity.
		/// </summary>
		public int particleCount { get { return 0; } }

		public void Play() { isPlaying = true; }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void Clear() { }
		public void Emit(int count) { }
	}
}
