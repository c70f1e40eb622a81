/*
 * Keeps two TCP connections to the server named in MMOConnecter: a write socket for outgoing
 * commands and a read socket for incoming lines. Connect opens the write socket first and opens
 * the read socket only after REGISTER OK arrives. Each socket sends its type and then registers
 * with the player id, the local IP and the version. A Reader thread per socket splits its stream
 * into lines. When the read socket's Reader ends, OnSuccessfullyClosed closes both sockets and,
 * unless willShutDown is set, reports the disconnection.
 */
using UnityEngine;
using System;
using System.Threading;
using System.Net.Sockets;
using System.Linq;

public class MMOSocket : MonoBehaviour {
	const string SOCKET_TYPE_READ = "READ";
	const string SOCKET_TYPE_WRITE = "WRITE";

	TcpClient read;
	TcpClient write;
	Thread readThread;
	/// <summary>
	/// Reader uses this to name its socket in log lines.
	/// </summary>
	static MMOSocket socket;	
	Action<string> onReceiveMessage;
	Action onConnectionFailed;
	Action onDisconnected;
	Action<string> onVersionInvalid;
	/// <summary>
	/// Set by Close; OnSuccessfullyClosed uses it to decide whether onDisconnected is called.
	/// </summary>
	bool willShutDown;

	public static MMOSocket ConnectToServer(Action<string> onReceived, Action onConnectionFailed, Action<string> onVersionInvalid, Action onConnectionDisconnected){
		var g = new GameObject ();
		g.name = "MMOSocket";
		var s = g.AddComponent<MMOSocket> ();
		s.onReceiveMessage = onReceived;
		s.onConnectionFailed = onConnectionFailed;
		s.onDisconnected = onConnectionDisconnected;
		s.onVersionInvalid = onVersionInvalid;
		s.Connect ();
		socket = s;
		return s;
	}

	void Connect()
	{
		willShutDown = false;
		// Each outcome goes through ThreadUtil.Handle instead of running directly on the Reader
		// thread that received the reply.
		OpenWrite ( 
			() => ThreadUtil.Handle(() => OpenRead( () => Debug.Log ("[MMOSocket] Ready."))),
			() => ThreadUtil.Handle( onConnectionFailed ),
			version => ThreadUtil.Handle( () => onVersionInvalid(version)));
	}

	void OpenWrite(Action done, Action failed, Action<string> versionInvalid){
		OpenSocket (SOCKET_TYPE_WRITE, (thread, msg) => {
            // Matching is by substring. The version text is whatever follows "VERSION INVALID ".
            if(msg.Contains("REGISTER OK")){
				Debug.Log("[MMOSocket:Write-Socket] Write-Socket is successfully created.");
				done();
			}        	
			else if(msg.Contains("REGISTER FAILED")){
				Debug.LogWarning("[MMOSocket:Write-Socket] Write-Socket is rejected.");
				failed();				
			}
			else if(msg.Contains("VERSION INVALID")){
			    var version  = msg.Replace("VERSION INVALID ", string.Empty );
				Debug.LogWarning("[MMOSocket:Write-Socket] Version Invalid:" + version );
				versionInvalid(version);				
			}
			else{
				Debug.LogWarning("[MMOSocket:Write-Socket] Unrecognized message received :" + msg);
			}
		});
	}
	void OpenRead(Action done){
		OpenSocket (SOCKET_TYPE_READ, (thread, msg) => {
			// The registration reply still flows on to onReceiveMessage, where MMOConnecter treats
			// REGISTER as its start signal.
			if(msg.Contains("REGISTER")){
				done();
				readThread = thread;
			}
			string key = null;
			if(msg.Contains("RECVSERIALIZE")){
				// For "RECVSERIALIZE abc data" the key is "RECVSERIALIZE abc"; all other messages
				// pass a null key.
				key = ListX<string>.listWithSplit(msg, " ").Take(2).Join(" ");
			}
			ThreadUtil.Handle(() => onReceiveMessage(msg), key);			
		});
	}
	void OpenSocket(string socketType, Action<Thread, string> onReceived){
		TcpClient client;
		try{
			client = new TcpClient(MMOConnecter.SERVER_IP, MMOConnecter.SERVER_PORT);			
		}
		catch{
			Debug.Log ("[MMOSocket] Socket connection refused.. try again");
			SimpleTimer.setTimer(0.1f, () => OpenSocket(socketType, onReceived) );
			return;
		}
		Debug.Log ("[MMOSocket] Connection(" + socketType + ") is built.");
		
		if (socketType == SOCKET_TYPE_READ) {
			read = client;
		} else {
			write = client;
		}	
		new Reader(client, onReceived, 
         () => 
         {
            Debug.LogWarning("[MMOSocket:Reader] Disconnected :" + socketType );
            // Only the end of the read socket triggers the full close; a lost write socket is only
            // logged.
            if(socketType == SOCKET_TYPE_READ)
            {
                Debug.Log("[MMOSocket:Reader]ReadSocketClosing.. ");
                OnSuccessfullyClosed();
            }
         } );
		// The first line on each connection is its type, READ or WRITE. It is followed by REGISTER
		// with myId, the local IP address and version 2.0.0.
		_Send (socketType, client);    
        string ipaddr = Network.player.ipAddress;
		_Send("REGISTER " + MMOConnecter.myId + " " + ipaddr + " 2.0.0", client);
	}

	/// <summary>
	/// Only the write socket is closed here. The read socket is closed in OnSuccessfullyClosed,
	/// which runs when the read Reader ends or when a send fails.
	/// </summary>
	public void Close(bool CloseAndReconnect = false){
		Debug.Log ("[MMOSocket] Closing socket..");
		willShutDown = !CloseAndReconnect;
		_Close (write);
	}
	void _Close(TcpClient tcp){		
		// If closing the stream throws, the client is left unclosed and the success log is
		// skipped.
		try{ tcp.GetStream().Close(); }
		catch{ Debug.LogWarning("[MMOSocket:" + GetSocketName(tcp) +"] error has occured while stream closing "); return; }
		try{ tcp.Close(); }
		catch{ Debug.LogWarning("[MMOSocket:" + GetSocketName(tcp) +"] error has occured while socket closing "); return; }
		Debug.Log("[MMOSocket:" + GetSocketName(tcp) +"] socket is successfully closed.");
	}

	/// <summary>
	/// Reached from the end of the read Reader and from failed sends. Destroying the object is
	/// queued through ThreadUtil.Handle.
	/// </summary>
	void OnSuccessfullyClosed(){
		_Close (read);
		_Close (write);		
		Debug.Log ("[MMOSocket] All Socket is successfully closed. ");
		if (!willShutDown) {
			Debug.Log ("[MMOSocket] Ready to reconnecting..");
			onDisconnected ();
		} else {
			Debug.Log ("[MMOSocket] Successfully exit application.");
		}
		ThreadUtil.Handle (() => { Destroy (gameObject); });
	}

	public void Send(string data){
		_Send (data, write);
	}
	void _Send (string data, TcpClient client){
		// Messages end with a newline to match the line-by-line reading in Reader.
		data +="\n";
		NetworkStream stream;
		try{
			stream = client.GetStream();
		}
		catch(Exception e){
			Debug.LogWarning("[MMOConnecter:Send] stream is not ready. error:" + e.ToString());
			// If the stream cannot be obtained, the close is handed to CountTimer under the key
			// StreamIsNotReady with a count of 10; a failed write below closes at once instead.
			CountTimer.Set ("StreamIsNotReady", 10, () => {
				Debug.LogWarning ("[MMOConnecter:Send] Stream Is UnAvailable");
				OnSuccessfullyClosed();
			});
			return;
		}		
        
        System.Text.Encoding encoding = System.Text.Encoding.UTF8;
        byte[] bytes = encoding.GetBytes (data);
        try{
		stream.Write (bytes, 0, bytes.Length);
}catch(Exception)
        {
		Debug.LogError ("[MMOConnecter:Send] This socket is already shut down.");
		OnSuccessfullyClosed();
	}
	}

	public void OnApplicationQuit(){
		// Passing false sets willShutDown, so quitting does not call onDisconnected.
		Close (false);
	}
	string GetSocketName(TcpClient client){
		// Compared by reference; a client that is neither socket reports UNKNOWN.
		if (client == read) {
			return SOCKET_TYPE_READ;
		}
		if (client == write) {
			return SOCKET_TYPE_WRITE;
		}
		return "UNKNOWN";
	}

	class Reader
	{
		TcpClient tcp;
		Action<Thread, string> onReceive;
        Action onDisconnected;
		Thread thread;
		public Reader(TcpClient client, Action<Thread, string> received, Action disconnected){
			tcp = client;
			onReceive = received;
            onDisconnected = disconnected;
			// The thread starts from a 0.1-second SimpleTimer, not inside the constructor.
			SimpleTimer.setTimer (0.1f, () => {
				thread = new Thread (Read);	
				thread.Start();
			});                        
		}

		void Read(){
			NetworkStream stream = tcp.GetStream();					
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            var encoding = System.Text.Encoding.UTF8;            
			Debug.Log ("[MMOSocket:Reader] read start :" + socket.GetSocketName (tcp));
            while (true)
            {
                try
                {
                    System.IO.StreamReader streamReader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8);
                    int i = 0;
                    bool hasReceivedCloseSign = false;
                    while (true) { 
                        // Each line goes to onReceive along with this thread, and an empty line is
                        // taken as the close signal. At end of stream ReadLine returns null, so
                        // the Length check throws and the catch below ends the loop.
                        string data = streamReader.ReadLine();
                        if (data.Length == 0){
                            Debug.LogWarning("[MMOSocket:Reader] Disconnected signal received  :" + socket.GetSocketName(tcp));
                            hasReceivedCloseSign = true;
                            break;
                        }
                        onReceive(thread, data);
                        i++;
                    }
                    if (hasReceivedCloseSign)
                        break;                    
                }
                catch(Exception e){
                    Debug.LogWarning("[MMOSocket:Reader] Break :" + socket.GetSocketName(tcp) + "\n" + e.ToString() );
                    break;
                }
            }
            // Runs however the loop ends: on the close signal, at end of stream or after a read
            // error.
            onDisconnected();
		}                     

	}
}
