// Stand-in for UnityEngine.Material (Unity 4.x engine): keeps its color, texture and shader.
namespace UnityEngine
{
	public class Material : Object
	{
		public Material() { color = Color.white; }
		public Material(Material source)
		{
			color = source.color;
			mainTexture = source.mainTexture;
			shader = source.shader;
		}
		public Material(Shader shader)
		{
			color = Color.white;
			this.shader = shader;
		}

		public Color color { get; set; }
		public Texture mainTexture { get; set; }
		public Shader shader { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public int renderQueue { get; set; }
	}
}
