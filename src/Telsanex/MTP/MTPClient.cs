/*
 * Sends one text message over a line-based TCP exchange and returns the reply through a Promise.
 * The work runs on a new thread each time the promise's then or onError is called. Each run
 * connects, sends the TRANS and REGISTER lines, reads and discards one reply line, sends the
 * message, returns the next line, and then closes the socket. MTPSocket wraps the TcpClient with a
 * reader and a writer that flushes after every line.
 */
using System;
using Telsanex.MTP;

public class MTPClient {
	
	private string addr;
	private int port;
	
	public MTPClient(string addr, int port) {
		this.addr = addr;
		this.port = port;
	}
	
	public static Promise<string> Request(string message) {
		return new MTPClient("game-server.example", 40201).CreateRequest(message);
	}
	
	/// <summary>
	/// MTPに接続しリクエストを発行します
	/// </summary>
	/// <param name="message">メッセージ本文</param>
	public Promise<string> CreateRequest(string message) {
		return new Promise<string>(() => {
			using (var socket = new MTPSocket(this.addr, this.port)) {
				socket.WriteLine("TRANS");
				socket.WriteLine("REGISTER trans");
				socket.ReadLine();
				socket.WriteLine(message);
				return socket.ReadLine();
			}
		});
	}
	
}

namespace Telsanex.MTP {
	using System.Net.Sockets;
	using System.IO;
	
	public class MTPSocket: IDisposable {
		
		private TcpClient tcp;
		private NetworkStream stream;
		private StreamReader reader;
		private StreamWriter writer;
		
		public MTPSocket(string addr, int port) {
			this.tcp = new TcpClient();
			this.tcp.Connect(addr, port);
			this.stream = this.tcp.GetStream();
			this.reader = new StreamReader(this.stream);
			this.writer = new StreamWriter(this.stream);
		}
		
		public void WriteLine(string str) {
			this.writer.WriteLine(str);
			this.writer.Flush();
		}
		
		public string ReadLine() {
			return this.reader.ReadLine();
		}
		
		public void Close() {
			this.stream.Close();
			this.tcp.Close();
		}
		
		public void Dispose() {
			this.Close();
		}
		
	}
}
