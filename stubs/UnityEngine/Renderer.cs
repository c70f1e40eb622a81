// Stand-in for UnityEngine.Renderer (Unity 4.x engine): keeps its materials and enabled flag.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] list = new Material[0];

		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public int sortingOrder { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>
		/// material and sharedMaterial return the same object in this stub, while Unity's material
		/// getter hands back a per-renderer copy.
		/// </summary>
		public Material material
		{
			get
			{
				if (list.Length == 0) list = new[] { new Material() };
				return list[0];
			}
			set
			{
				if (list.Length == 0) list = new Material[1];
				list[0] = value;
			}
		}
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return (Material[])list.Clone(); } set { list = value == null ? new Material[0] : (Material[])value.Clone(); } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
	}
}
