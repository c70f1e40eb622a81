// Stand-in for UnityEngine.AudioClip (Unity 4.x engine): a blank sound.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}
}
