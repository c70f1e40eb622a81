// Stand-in for UnityEngine.Material (Unity 4.x engine): keeps its color, texture, shader and the properties set on it.
namespace UnityEngine
{
	public class Material : Object
	{
		public Material() { color = Color.white; }
		/// <summary>
		/// Copies only color, texture and shader here, while Unity copies every property, including
		/// texture offset, scale and render queue.
		/// </summary>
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

		readonly System.Collections.Generic.Dictionary<string, object> properties = new System.Collections.Generic.Dictionary<string, object>();
		public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }
		public void SetTextureScale(string propertyName, Vector2 scale) { properties[propertyName + "_ST"] = scale; }
		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
	}
}
