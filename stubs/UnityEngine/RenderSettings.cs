// Stand-in for UnityEngine.RenderSettings (Unity 4.x engine): keeps its values.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static Material skybox { get; set; }
	}
}
