// Stand-in for UnityEngine.ParticleEmitter (Unity 4.x engine, legacy particles): keeps its values.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
		public bool enabled { get; set; } = true;
		public float minEmission { get; set; }
		public float maxEmission { get; set; }
		public void ClearParticles() { }
		public void Emit() { }
	}
}
