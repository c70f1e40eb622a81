// Stand-in for UnityEngine.Screen (Unity 4.x engine): a settable screen size.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
		public static float dpi { get; set; } = 240f;
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; }
	}
}
