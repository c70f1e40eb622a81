using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

// Job 32: MTPClient against a line server on loopback.
public class MTPClientTests
{
	[Fact]
	public void MTPClient_RegistersThenGetsTheReplyToItsMessage()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		var seen = new List<string>();
		var server = new Thread(() => {
			using (TcpClient client = listener.AcceptTcpClient())
			using (var reader = new StreamReader(client.GetStream()))
			using (var writer = new StreamWriter(client.GetStream()) { AutoFlush = true }) {
				seen.Add(reader.ReadLine());
				seen.Add(reader.ReadLine());
				writer.WriteLine("REGISTERED");
				string message = reader.ReadLine();
				seen.Add(message);
				writer.WriteLine(message == "USERCOUNT" ? "3" : "ERROR");
			}
		});
		server.Start();

		string reply = null;
		var done = new ManualResetEventSlim();
		new MTPClient("127.0.0.1", port).CreateRequest("USERCOUNT").then(r => { reply = r; done.Set(); });
		Assert.True(done.Wait(5000));
		server.Join();
		listener.Stop();
		Assert.Equal("3", reply);
		Assert.Equal(new[] { "TRANS", "REGISTER trans", "USERCOUNT" }, seen);
	}
}
