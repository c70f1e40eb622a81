// Stand-in for UnityEngine.AudioListener (Unity 4.x engine).
namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
