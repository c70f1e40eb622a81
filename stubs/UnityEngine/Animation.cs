// Stand-in for UnityEngine.Animation (Unity 4.x engine, legacy animation): keeps the clip it was told to play.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public string playing;

		public bool isPlaying { get { return playing != null; } }
		public bool Play() { playing = ""; return true; }
		public bool Play(string animation) { playing = animation; return true; }
		public void CrossFade(string animation) { playing = animation; }
		public bool IsPlaying(string name) { return playing == name; }
		public void Stop() { playing = null; }
	}
}
