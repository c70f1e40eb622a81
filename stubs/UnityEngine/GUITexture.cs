// Stand-in for UnityEngine.GUITexture (Unity 4.x engine): keeps its texture and color.
namespace UnityEngine
{
	public sealed class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = Color.gray;
		public Rect pixelInset { get; set; }
	}
}
