// Stand-in for Photon PUN's NetworkingPeer: this client's connection to the Photon cloud, which is part of the servers stand-in
// (stubs/Servers/PhotonCloud.cs, where its lines are described). The cloud's address is "host:port" in the setting
// PHOTON_SERVER (default 127.0.0.1:4530), as PUN reads its server from its settings. Lines come in on a thread and wait in a
// queue until the PhotonHandler takes them, between frames; "CLOSED" ends the queue when the connection ends or fails.
// A value travels as one token: "~" (null), "b:true", "i:2", "f:1.5", "s:" and the escaped text, "v:x,y,z", "q:x,y,z,w".
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public class NetworkingPeer
{
	internal readonly ConcurrentQueue<string> incoming = new ConcurrentQueue<string>();
	readonly TcpClient tcp = new TcpClient();
	StreamWriter writer;

	internal NetworkingPeer ()
	{
		new Thread(Listen) { IsBackground = true }.Start();
	}

	void Listen ()
	{
		try
		{
			string[] address = (Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "127.0.0.1:4530").Split(':');
			tcp.Connect(address[0], int.Parse(address[1]));
			lock (tcp) writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
			Send("CONNECT");
			StreamReader reader = new StreamReader(tcp.GetStream(), new UTF8Encoding(false));
			string line;
			while ((line = reader.ReadLine()) != null) incoming.Enqueue(line);
		}
		catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException) { }
		incoming.Enqueue("CLOSED");
	}

	internal void Send (string line)
	{
		lock (tcp)
		{
			try { writer?.WriteLine(line); }
			catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
		}
	}

	internal void Close ()
	{
		lock (tcp) tcp.Close();
	}

	internal static string Encode (object value)
	{
		CultureInfo c = CultureInfo.InvariantCulture;
		if (value is bool b) return "b:" + (b ? "true" : "false");
		if (value is int i) return "i:" + i.ToString(c);
		if (value is float f) return "f:" + f.ToString("R", c);
		if (value is string s) return "s:" + Uri.EscapeDataString(s);
		if (value is Vector3 v) return string.Format(c, "v:{0:R},{1:R},{2:R}", v.x, v.y, v.z);
		if (value is Quaternion q) return string.Format(c, "q:{0:R},{1:R},{2:R},{3:R}", q.x, q.y, q.z, q.w);
		return "~";
	}

	internal static object Decode (string token)
	{
		if (token == "~") return null;
		string text = token.Substring(2);
		float[] n = token[0] == 'v' || token[0] == 'q' ? text.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray() : null;
		switch (token[0])
		{
			case 'b': return text == "true";
			case 'i': return int.Parse(text, CultureInfo.InvariantCulture);
			case 'f': return float.Parse(text, CultureInfo.InvariantCulture);
			case 'v': return new Vector3(n[0], n[1], n[2]);
			case 'q': return new Quaternion(n[0], n[1], n[2], n[3]);
			default: return Uri.UnescapeDataString(text);
		}
	}
}
