// Stand-in for UnityEngine.GUIText (Unity 4.x engine): keeps its text.
namespace UnityEngine
{
	public sealed class GUIText : GUIElement
	{
		public string text { get; set; }
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
	}
}
