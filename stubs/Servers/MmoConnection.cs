// One TCP connection of a line server (the MMO line server, the Photon cloud): lines in (UTF-8, "\n"), lines out one at a time from any thread.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class MmoConnection
{
	TcpClient tcp;
	StreamReader reader;
	StreamWriter writer;
	object sendLock = new object();

	public MmoConnection(TcpClient client)
	{
		tcp = client;
		reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
		writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
	}

	// Listens on 127.0.0.1 at the port (waiting while another run holds it, as the web servers do) and serves each connection
	// on a thread of its own until the listener is stopped.
	public static TcpListener Listen(int port, Action<MmoConnection> serve)
	{
		TcpListener listener;
		for (int tries = 1; ; tries++) {
			listener = new TcpListener(IPAddress.Loopback, port);
			try {
				listener.Start();
				break;
			} catch (SocketException) when (tries < 300) {
				Thread.Sleep(100);
			}
		}
		new Thread(() => {
			while (true) {
				TcpClient client;
				try {
					client = listener.AcceptTcpClient();
				} catch (Exception) {
					return;
				}
				new Thread(() => serve(new MmoConnection(client))) { IsBackground = true }.Start();
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	// The next line, or null once the other side has closed.
	public string ReadLine()
	{
		try {
			return reader.ReadLine();
		} catch (Exception e) when (e is IOException || e is ObjectDisposedException) {
			return null;
		}
	}

	public void Send(string line)
	{
		lock (sendLock) {
			try {
				writer.WriteLine(line);
			} catch (Exception e) when (e is IOException || e is ObjectDisposedException) {
			}
		}
	}

	// An empty line is the close signal MMOSocket's reader waits for; then the connection ends.
	public void Close(bool withSignal)
	{
		if (withSignal) {
			Send(string.Empty);
		}
		tcp.Close();
	}
}
