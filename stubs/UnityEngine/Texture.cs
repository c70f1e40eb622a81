// Stand-in for UnityEngine.Texture (Unity 4.x engine): a blank image that keeps its size.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public int anisoLevel { get; set; }
	}
}
