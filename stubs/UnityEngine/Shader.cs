// Stand-in for UnityEngine.Shader (Unity 4.x engine): a shader known by name.
namespace UnityEngine
{
	public sealed class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
}
