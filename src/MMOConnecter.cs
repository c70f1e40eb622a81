/*
 * Connects the game to the MMO server through MMOSocket and turns the server's text lines into
 * calls on the MMONetwork component. Start opens the connection with OnReceive and the network's
 * failure callbacks. A REGISTER reply sends the camera position, sets isReady and tells the
 * network it is ready; from then on, Update resends the position every two seconds. Every incoming
 * line is split on single spaces and dispatched by its first word. A lost connection destroys this
 * object and its children before DisconnectedDelegate runs.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Globalization;

public class MMOConnecter : MonoBehaviour {
	public const string SERVER_IP = "game-server.example";
	public const int SERVER_PORT = 40201;
	static MMOConnecter instance;
	/// <summary>
	/// Static so that MMOSocket can put it in its REGISTER line.
	/// </summary>
	static public string myId;

	public bool isSendPos;
	public string myId_debug;
	public MMONetwork network;
	MMOSocket server;
    bool isReady;
    public Action DisconnectedDelegate;   

	// Use this for initialization
	void Start () {
		instance = this;		
		server = MMOSocket.ConnectToServer (OnReceive, network.onConnectFailed, network.onVersionInvalid, OnDisconnected);
        isReady = false;
        isSendPos = true;
        CyclicTimer.setCyclicTimer (-1f, t => { }, 2);        
	}
	/// <summary>
	/// Passing true makes MMOSocket report the closure through OnDisconnected; false treats the
	/// closure as a final shutdown.
	/// </summary>
	public void Disconnect(bool CloseAndReconnect = false){
		server.Close (CloseAndReconnect);
	}	
	public void Send(string data){
		server.Send (data);
	}
    float prevSendPosTime = 0f;
    void Update(){
        // Position sending starts only after the REGISTER reply. The gap is measured in real time,
        // so Time.timeScale does not affect it.
        if (Time.realtimeSinceStartup > prevSendPosTime + 2.0f && isReady)
        {
            prevSendPosTime = Time.realtimeSinceStartup;
            sendPos();
        }
    }
	void OnDisconnected(){
        // Without a DisconnectedDelegate the disconnection is ignored and this object stays alive.
        if (DisconnectedDelegate != null)
        {
            ThreadUtil.Handle(() =>
            {
                // called from main thread
                gameObject.Children().ForEach(g => Destroy(g));                
                Destroy(gameObject);
                Debug.LogWarning("[MMOConnecter] Socket is disconnected.");
                // The delegate runs from a short timer after the Destroy calls, not inline.
                SimpleTimer.setTimer(0.01f, () =>
                {
                    DisconnectedDelegate();
                });                                
            });
        }
	}
	void OnReceive(string data){
		// Each line is a command word followed by arguments separated by single spaces. Handlers
		// that take free text rejoin the tail with Drop(n).Join(" "), so that payload may itself
		// contain spaces.
		var psp = new ListX<string>(data.Split (new string[]{" "}, StringSplitOptions.None));
		if(psp[0] == "REGISTER"){
			Debug.Log ("[MMOConnecter] REGISTER OK");        	
            sendPos ();
            isReady = true;
			network.onReady();
		}
		else if(psp[0] == "MESRECV"){
            string from = psp[1];
			network.OnRecvMessage (psp[1], psp.Drop (2).Join (" "));		
		}
		else if(psp[0] == "RECVMAKE"){
            Debug.Log(data);
            // Exactly four arguments mean there is no titan data; anything after them is parsed
            // with KSParser into an MMOTitan.
            if (psp.Count == 5)
                network.OnRecvMake(psp[1], psp[2], psp[3], psp[4], null);
            else
                network.OnRecvMake(psp[1], psp[2], psp[3], psp[4], KSParser.Parse(psp.Drop(5).Join(" ")).ToObject<MMOTitan>() );
		}
		else if(psp[0] == "RECVSERIALIZE"){
			network.OnRecvSerialize (psp[1], psp[2], psp.Drop(3).Join(" "));
		}
		else if(psp[0] == "RECVRPC"){
			network.OnRecvRPC(psp[1], psp.Drop(2).Join(" "));
		}
		else if(psp[0] == "RECVOWNER"){
			network.OnRecvOwner(psp[1], psp[2]);
		}
		else if(psp[0] == "RECVDESTROY"){
            Debug.Log("[MMOConnecter] " + data);		    
			network.OnRecvDestroy (psp[1]);
		}		
		else if(psp[0] == "RECVREQALLUSERS"){			
			var users = KSParser.Parse(psp [1]).ToArray().Map(u => u.ToObject<MMONetwork.MMOUser>());
			// Users at Vector2.zero are dropped, and their count is logged as an error before the
			// list reaches the network.
			var filtered = users.Filter (r => r.position != Vector2.zero);
			if(users.Count != filtered.Count){
				Debug.LogError("[MMOConnecter:RecvReqAllUsers] there are " + (users.Count - filtered.Count)+ " invalid characters. data:" + data);
			}
			network.OnRecvReqAllUsers(filtered);
		}
		else if(psp[0] == "RESROOMLIST"){
            Debug.Log("OnRespondRoomList :" + data);
			network.OnRespondRoomList( MMORoom.GetList( psp[1] ));
		}
		else if(psp[0] == "RESCREATEROOM"){			
			network.OnRespondCreateRoom( psp[1], MMORoom.Get(psp[2]));
		}
		else if(psp[0] == "RESROOMINFO"){			
			// The server sends the literal word null when there is no room.
			if( psp[1] == "null"){
				network.OnRespondRoomInfo(null);
			}
			else{
				network.OnRespondRoomInfo( MMORoom.Get( psp[1] ) );				
			}
		}
		else if(psp[0] == "RESJOINROOM"){
			// Any status word other than SUCCEEDED counts as failure.
			network.OnRespondJoinRoom( psp[1] == "SUCCEEDED", psp[2], MMORoom.Get(psp[3]));
		}
        else if(psp[0] == "RESLEAVEROOM"){
            network.OnRespondLeaveRoom();
        }
        else if (psp[0] == "RECVSTATUSCHANGE")
        {
			network.OnRecvRoomStatusChange( MMORoom.Get (psp [1]));
        }
        else if (psp[0] == "RECVSTARTGAME")
        {
			network.OnRecvStartGame( MMORoom.Get (psp [1]));
        }
        // I Started a game
        else if (psp[0] == "RESSTARTGAME")
        {
			network.OnRespondStartGame( MMORoom.Get (psp [1]));
        }
		else if (psp[0] == "RECVENDGAME")
		{
            Debug.Log("[MMOConnecter] OnRecvEndGame:" + data);
            network.OnRecvEndGame(MMORoom.Get(psp[1]));
		}
        else if (psp[0] == "RECVADDSCORE")
        {
            network.OnRecvAddScore(psp[1], MMORoom.Get(psp[2]));
        }
        else if(psp[0] == "RESTIMELIMIT")
        {
            network.OnRespondTimeLimit(psp[1], int.Parse(psp[2]));
        }
		else{
			Debug.LogWarning ("Unrecongnized message from server :" + data);
		}
	}
	void sendPos(){
        if (isSendPos)
        {
            // Sends the camera's x and z as "POS x z" with invariant culture, so decimals use a
            // dot whatever the device locale.
            Send("POS " + Camera.main.transform.position.x.ToString(CultureInfo.InvariantCulture) + " " + Camera.main.transform.position.z.ToString(CultureInfo.InvariantCulture));
        }
        else
        {
            Debug.LogWarning("[MMOConnecter] SendPos is unabled now.");
        }
	}
}
