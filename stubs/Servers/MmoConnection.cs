// One TCP connection of the MMO line server: lines in (UTF-8, "\n"), lines out one at a time from any thread.
using System.IO;
using System.Net.Sockets;
using System.Text;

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

	// The next line, or null once the other side has closed.
	public string ReadLine()
	{
		try {
			return reader.ReadLine();
		} catch (IOException) {
			return null;
		}
	}

	public void Send(string line)
	{
		lock (sendLock) {
			try {
				writer.WriteLine(line);
			} catch (IOException) {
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
