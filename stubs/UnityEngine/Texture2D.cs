// Stand-in for UnityEngine.Texture2D (Unity 4.x engine): a blank image; LoadImage keeps the bytes.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		byte[] data = new byte[0];

		public Texture2D() { }
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public bool LoadImage(byte[] bytes)
		{
			data = bytes ?? new byte[0];
			return data.Length > 0;
		}
		public byte[] EncodeToPNG() { return data; }
		public void Apply() { }
		public Color GetPixel(int x, int y) { return Color.clear; }
		public void SetPixel(int x, int y, Color color) { }
	}
}
