// Starts the stand-in of the game's servers (GameServers) until the process is stopped.
// "cert" only writes the TLS certificate (see ServerCertificate) and exits, so that the run can trust it first.
using System;

public class Program
{
	public static void Main(string[] args)
	{
		if (args.Length > 0 && args[0] == "cert") {
			ServerCertificate.Load();
			Console.WriteLine(ServerCertificate.CrtPath);
			return;
		}
		GameServers servers = new GameServers();
		servers.Start();
		Console.WriteLine("[Servers] listening on 127.0.0.1:" + servers.httpPort + " and :" + servers.httpsPort);
		servers.Wait();
	}
}
