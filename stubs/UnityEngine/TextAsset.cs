// Stand-in for UnityEngine.TextAsset (Unity 4.x engine): a text file loaded by Resources.Load.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] content = new byte[0];

		public TextAsset() { }
		internal TextAsset(string name, byte[] content)
		{
			this.name = name;
			this.content = content;
		}

		public string text { get { return Encoding.UTF8.GetString(content); } }
		public byte[] bytes { get { return content; } }
		public override string ToString() { return text; }
	}
}
