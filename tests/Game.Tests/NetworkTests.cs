using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

// MTPClient against the MMO line server of the servers stand-in: it registers for one transaction and gets the
// reply to its message, the number of players on the field.
public class MTPClientTests : ServersTest
{
	[Fact]
	public void MTPClient_RegistersThenGetsTheReplyToItsMessage()
	{
		using (TcpClient bob = new TcpClient("127.0.0.1", servers.mmo.port)) {
			StreamWriter toServer = new StreamWriter(bob.GetStream()) { NewLine = "\n", AutoFlush = true };
			toServer.WriteLine("WRITE");
			toServer.WriteLine("REGISTER bob 127.0.0.1 " + servers.mmo.version);
			Assert.True(waitFor(() => servers.mmo.users.ContainsKey("bob")));
			string reply = null;
			var done = new ManualResetEventSlim();
			new MTPClient("127.0.0.1", servers.mmo.port).CreateRequest("USERCOUNT").then(r => { reply = r; done.Set(); });
			Assert.True(done.Wait(5000));
			Assert.Equal("1", reply);
		}
	}
}
