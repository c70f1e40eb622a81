// Stand-in for UnityEngine.Skybox (Unity 4.x engine): keeps its material.
namespace UnityEngine
{
	public sealed class Skybox : Behaviour
	{
		public Material material { get; set; }
	}
}
