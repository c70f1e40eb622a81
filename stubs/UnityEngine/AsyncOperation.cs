// Stand-in for UnityEngine.AsyncOperation (Unity 4.x engine): the stand-in's operations end at once.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public bool allowSceneActivation { get; set; }
		public int priority { get; set; }
	}
}
