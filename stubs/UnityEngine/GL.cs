// Stand-in for UnityEngine.GL (Unity 4.x engine): native render events are logged, there is no renderer.
namespace UnityEngine
{
	public static class GL
	{
		public static int lastPluginEvent { get; private set; }

		public static void IssuePluginEvent(int eventID) { lastPluginEvent = eventID; }
	}
}
