// Stand-in for UnityEngine.WWWForm (Unity 4.x engine): fields as url-encoded data, or multipart once binary data is added.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<string> names = new List<string>();
		readonly List<byte[]> values = new List<byte[]>();
		readonly List<string> fileNames = new List<string>();
		readonly List<string> types = new List<string>();
		readonly string boundary = "----UnityFormBoundary" + System.Guid.NewGuid().ToString("N");
		bool multipart;

		public void AddField(string fieldName, string value) { Add(fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			multipart = true;
			Add(fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream");
		}

		void Add(string name, byte[] value, string fileName, string type)
		{
			names.Add(name);
			values.Add(value);
			fileNames.Add(fileName);
			types.Add(type);
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream s = new MemoryStream();
				for (int i = 0; i < names.Count; i++)
				{
					if (multipart)
					{
						string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + names[i] + "\"" +
							(fileNames[i] != null ? "; filename=\"" + fileNames[i] + "\"\r\nContent-Type: " + types[i] : "\r\nContent-Type: text/plain; charset=\"utf-8\"") + "\r\n\r\n";
						Write(s, Encoding.UTF8.GetBytes(head));
						Write(s, values[i]);
						Write(s, Encoding.UTF8.GetBytes("\r\n"));
					}
					else
					{
						if (i > 0) s.WriteByte((byte)'&');
						Write(s, Encoding.UTF8.GetBytes(WebUtility.UrlEncode(names[i]) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(values[i]))));
					}
				}
				if (multipart) Write(s, Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));
				return s.ToArray();
			}
		}

		static void Write(Stream s, byte[] bytes) { s.Write(bytes, 0, bytes.Length); }
	}
}
