// Stand-in for UnityEngine.QualitySettings (Unity 4.x engine): keeps its values.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int pixelLightCount { get; set; } = 1;
		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
	}
}
