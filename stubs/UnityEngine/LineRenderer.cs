// Stand-in for UnityEngine.LineRenderer (Unity 4.x engine): keeps its points and widths.
namespace UnityEngine
{
	public sealed class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[0];

		public float startWidth { get; private set; }
		public float endWidth { get; private set; }
		public bool useWorldSpace { get; set; } = true;
		public int vertexCount { get { return points.Length; } }

		public void SetVertexCount(int count) { System.Array.Resize(ref points, count); }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public Vector3 GetPosition(int index) { return points[index]; }
		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}
		/// <summary>
		/// Stores nothing in this stub, while Unity colors the line's two ends.
		/// </summary>
		public void SetColors(Color start, Color end) { }
	}
}
