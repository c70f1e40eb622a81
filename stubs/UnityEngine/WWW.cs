// Stand-in for UnityEngine.WWW (Unity 4.x engine): a real HTTP request on a thread; a coroutine that yields it waits for the reply.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(100) };
		static readonly object gate = new object();
		static int inFlight;

		volatile bool finished;
		byte[] reply = new byte[0];
		string failure;
		Texture2D image;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToDictionary(headers)) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			lock (gate) inFlight++;
			Thread thread = new Thread(() => Fetch(postData, headers)) { IsBackground = true, Name = "WWW " + url };
			thread.Start();
		}

		static Dictionary<string, string> ToDictionary(Hashtable headers)
		{
			if (headers == null) return null;
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (DictionaryEntry e in headers) d[e.Key.ToString()] = e.Value == null ? "" : e.Value.ToString();
			return d;
		}

		void Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				string contentType = null;
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
						else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
				}
				using (HttpResponseMessage response = client.Send(request, cancel.Token))
				{
					reply = response.Content.ReadAsByteArrayAsync().Result;
					responseHeaders["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				Exception inner = e is AggregateException a && a.InnerException != null ? a.InnerException : e;
				failure = inner is HttpRequestException h && h.InnerException != null ? h.InnerException.Message : inner.Message;
			}
			finished = true;
			lock (gate)
			{
				inFlight--;
				Monitor.PulseAll(gate);
			}
		}

		// Engine.Step waits up to one frame's time for a reply while requests are out, so that game time keeps pace with the network.
		internal static void WaitForReplies(float seconds)
		{
			lock (gate)
				if (inFlight > 0) Monitor.Wait(gate, TimeSpan.FromSeconds(seconds));
		}

		public string url { get; }
		public bool isDone { get { return finished; } }
		/// <summary>
		/// progress and uploadProgress only jump from 0 to 1 when the reply is in, unlike Unity,
		/// which reports fractions while the transfer runs.
		/// </summary>
		public float progress { get { return finished ? 1f : 0f; } }
		public float uploadProgress { get { return finished ? 1f : 0f; } }
		public string error { get { return finished ? failure : null; } }
		public byte[] bytes { get { return finished ? reply : new byte[0]; } }
		public string text { get { return finished ? Encoding.UTF8.GetString(reply) : ""; } }
		public Dictionary<string, string> responseHeaders { get; }
		/// <summary>
		/// The texture is built once and the same object is returned on every read, unlike Unity,
		/// where each read of texture allocates a new Texture2D.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				if (image == null)
				{
					image = new Texture2D(8, 8);
					image.LoadImage(bytes);
				}
				return image;
			}
		}
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		/// <summary>
		/// The encoding argument is ignored and the text is always URL-encoded as UTF-8, unlike
		/// Unity, which encodes with the encoding given.
		/// </summary>
		public static string EscapeURL(string s, Encoding e) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }

		public void Dispose() { cancel.Cancel(); }
	}
}
