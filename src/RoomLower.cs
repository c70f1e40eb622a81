/*
 * Drives the pre-game room's start/ready button and the stamina handshake that starts an online
 * match. Update sets the label, button color and spinner from three things: whether a mission is
 * selected, whether this is the master client, and IsReady. When the master starts, it decrements
 * its own stamina on the server and sends crStaminaDecr to the others. Each ready client
 * decrements its stamina and replies mrStaminaOK. Clients that are not ready leave the room. Once
 * enough replies arrive, the master sends the new room name by RPC and leaves.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomLower : MonoBehaviour {
	public PhotonView PhotonView;
	/// <summary>
	/// Shared duration passed to every fadeUI and moveUI call in this class.
	/// </summary>
	private static float interval = 0.7f;
	/// <summary>
	/// Delay after which mrStaminaOK's timer calls msStartGame, even if some replies never arrived.
	/// </summary>
	private static float STAMINA_TIMEOUT = 10f;
	private static int viewID = 354;
	public GameObject StartButton;
	public GameObject StartLabel;
	public GameObject BlackPrehab;
	public GameObject DialogPrehab;
	public GameObject TwoDialogPrehab;
	public GameObject StaminaBarPrehab;
	public GameObject ORChat;
	
	//[internal]
	public bool IsReady;
	public GameObject[] SpinCircles;
	private static Color BLUE = new Color(0, 0, 1, 0.58431375f);
	private static Color[] SPIN_BLUE = new Color[] {
		new Color(0f, 0.12941177f, 1f, 0.827451f),
		new Color(1f, 1f, 1f, 0.42745098f),
		new Color(0.20392157f, 0.09803922f, 0.972549f, 0.78431374f)
	};
	private static Color[] SPIN_GRAY = new Color[] {
		new Color(0.023529412f, 0.023529412f, 0.023529412f, 0.7529412f),
		new Color(1f, 1f, 1f, 0.42745098f),
		new Color(0.3529412f, 0.3529412f, 0.3529412f, 0.78431374f)
	};
	int checkCounter;
	int checkCounter_true;
	int staminaCheckCounter;
	public GameObject ORManager;
	public GameObject OROnlineManager;
	private PUNMessagePeer peer;
	
	// Use this for initialization
	void Start () {	
		OnlineManager.isMasterClient = false;
		// Every client sets the same fixed id, so the crStartGame RPC sent from this view reaches
		// the matching RoomLower on the other clients.
		PhotonView.viewID = viewID;
		ORManager = GameObject.Find ("ORManager");
		OROnlineManager = GameObject.Find ("OROnlineManager");
		// The peer must be initialized before it is read and before setReceiver registers handlers
		// on it.
		PUNMessagePeer.Initialize ();
		peer = PUNMessagePeer.peer;
		
		setReceiver ();
	}
	// Update is called once per frame
	void Update () {
		if (Mission.selectedData == null) {
			StartLabel.GetComponent<UILabel>().text = LanguageManager.getString(62);
			SetStartButtonColor(Color.gray);
			UpdateSpins(false);
		} else if (PhotonNetwork.isMasterClient) {
			// Setting this also makes the master's ORPlayerInfo report ready when it serializes.
			IsReady = true;
			// The button stays enabled in both branches, so OnClickStart checks the same
			// conditions again before starting.
			if (PhotonNetwork.room.playerCount <= 1
			    || !OROnlineManager.GetComponent<OROnlineManager>().IsEveryoneReady()) {
				StartButton.GetComponent<UIButtonMessage>().enabled = true;
				SetStartButtonColor(Color.gray);
				UpdateSpins (false);
				
			} else {
				StartButton.GetComponent<UIButtonMessage>().enabled = true;
				SetStartButtonColor(BLUE);
				UpdateSpins (true);
			}
			StartLabel.GetComponent<UILabel>().text = LanguageManager.getString(63);
			//"スタート";
		} else if (IsReady) {
			StartLabel.GetComponent<UILabel>().text = "Waiting...";//"待機中";
			SetStartButtonColor(Color.gray);
			UpdateSpins (false);
		} else {
			StartLabel.GetComponent<UILabel>().text = LanguageManager.getString(64);
			//"準備する";
			SetStartButtonColor(BLUE);
			UpdateSpins (true);
		}
	}

	private void SetStartButtonColor (Color c){
		StartButton.GetComponent<UISprite> ().color = c;
	}

	private void UpdateSpins(bool arg) {
		Color[] colors;
		// Rotation step per circle on each frame, scaled by inter. For example, the second circle
		// turns 0.85 × 1.15 = 0.9775 per frame when active and 0.85 × 0.5 = 0.425 when idle.
		float[] deg = new float[] {-0.6f, 0.85f, 0.2f};
		float inter;
		if (arg) {
			colors = SPIN_BLUE;
			inter = 1f + 0.15f;
		} else {
			colors = SPIN_GRAY;
			inter = 0.5f;
		}

		// Expects at least three SpinCircles, matching the three colors in each palette.
		for (int m=0; m<3; m++) {	
			SpinCircles[m].GetComponent<UISprite>().color = colors[m];
			SpinCircles[m].transform.eulerAngles = new Vector3(SpinCircles[m].transform.eulerAngles.x, SpinCircles[m].transform.eulerAngles.y,
			                                                   SpinCircles[m].transform.eulerAngles.z + deg[m]*inter);

		}
	}
	
	public static GameObject CreateAndShow(GameObject roomLowerPrehab) {
		//create instatnce
		GameObject result = (GameObject)Instantiate(roomLowerPrehab);
		// Starts fully transparent so the fade and slide-in that follow begin from nothing.
		result.GetComponent<UIWidget>().alpha = 0;
		ScreenUtil.fadeUI(result, interval, 0, 0, 1f, true);
		ScreenUtil.moveUI (result, new Vector2(0, 1), interval, ScreenUtil.CURVEMODE_EASEOUT, false, 0, true, true);
		
		return result;
		
	}
	
	public void Hide(){
		ScreenUtil.moveUI (gameObject, new Vector2(0, -1), interval, ScreenUtil.CURVEMODE_EASEIN, true, 0, false, true);
	}
	public void Show(){
		gameObject.SetActive(true);
		ScreenUtil.fadeUI (gameObject, interval, 0, 0, 1f, true);
		ScreenUtil.moveUI (gameObject, new Vector2(0, 1), interval, ScreenUtil.CURVEMODE_EASEOUT, false, 0, true, true);
	}
	
	private void blackOut(){
		ScreenUtil.blackOut (BlackPrehab, 1f, 0, null, 100);
	}
	
	void OnJoinedLobby(){
		print ("on connected to lobby");

		// The peer object and its static reference are cleared before the stage scene "Main_" +
		// stageNo loads. Mission.selectedData must be non-null here.
		Destroy (PUNMessagePeer.punPeerObj);
		PUNMessagePeer.punPeerObj = null;

		Application.LoadLevel ("Main_"+Mission.selectedData.stageNo);
	}

	void OnClickStart(){
		if (Mission.selectedData == null){
			return;
		}

		if (PhotonNetwork.isMasterClient) {
			//jadge startable
			if(PhotonNetwork.room.playerCount <= 1) {
				return ;
			}
		
			if (OROnlineManager.GetComponent<OROnlineManager>().IsEveryoneReady()) {
				//everyone is ready
				PhotonNetwork.room.open = false;
				PhotonNetwork.room.visible = false;
				blackOut();

				myStaminaDecr();
				msStaminaDecrReq ();
				
			} else if(PhotonNetwork.room.playerCount > 2){
				// not all player are ready
				// 2人までは呼ばれない
				SimpleDialog.showDialog(TwoDialogPrehab, LanguageManager.getString(65), delegate() {
					blackOut();

					myStaminaDecr();
					msStaminaDecrReq ();
				});
			}
			
		} else {
			Debug.Log ("Client");
			//if is my instance

			if (IsReady) {
				IsReady = false;
			} else {
				showStaminaConfirmDialog(delegate() {
					new Server.Request<string>().SendreqAsync(
						"getStamina,id="+Server.Player.myPlayer().playerid,
						delegate(object res) {
							// int.Parse throws if the response is not a whole number.
							int stamina = int.Parse((string)res);
							if (stamina >= Mission.selectedData.Stamina){
								IsReady = true;
							} else {
								SimpleDialog.showDialog(DialogPrehab, 
						                        LanguageManager.getString(37)
						                        );
						}
		
						});
				}, delegate() {
					return;
				}, StaminaBar.show(StaminaBarPrehab, false));
			}
		}

	}

	private void showStaminaConfirmDialog(SimpleDialog.DialogDelegate okdel, SimpleDialog.DialogDelegate nodel, StaminaBar staminaBar) {
		GameObject dialog  = SimpleDialog.showDialog(TwoDialogPrehab, LanguageManager.getString(66)+" ("
		                                             +LanguageManager.getString(67)
		                                             +Mission.selectedData.Stamina + LanguageManager.getString(68)
		                                             +") ", delegate() {
			okdel();
			staminaBar.dismiss();
		}, delegate() {
			nodel();
			staminaBar.dismiss();
		});
		// Choosing restore on the stamina bar closes the confirm dialog. When the restore screen
		// closes, the dialog is shown again with the same callbacks and bar.
		staminaBar.OnClickRestore = delegate() {
			dialog.GetComponent<SimpleDialog>().close();
		};
		staminaBar.OnCloseRestore = delegate() {
			showStaminaConfirmDialog(okdel, nodel, staminaBar);
		};
		
		
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
	}
	
	
	//decr my stamina
	//staminaを返してくれたらmrStaminaOK()
	private void myStaminaDecr() {
		blackOut();

		// A non-null response replaces the stored player data. mrStaminaOK is then called with no
		// message, which marks the master's own decrement as done whether or not data came back.
		new Server.Request<Server.Player.PlayerJSON> ().SendreqAsync ("staminaDecr,id="+Server.Player.myPlayer().playerid+",amount="+Mission.selectedData.Stamina, delegate(object o) {

			//cs: rewrite player data
			if (o!=null){
				Server.Player p = Server.Player.myPlayer();
				p.json = (Server.Player.PlayerJSON)o;			
				p.saveAsMe();			
			}
			mrStaminaOK();	
		});

	}


	/// <summary>
	/// receivers
	/// </summary>
	private void setReceiver() {
		// These names must match the strings that peers pass to peer.Send.
		peer.AddReceiver ("crStaminaDecr", crStaminaDecr);
		peer.AddReceiver ("mrStaminaOK", mrStaminaOK);
	}
	
	
	private int count_stamina;
	// decr myself -> make sure all player decred stamina -> start game
	private bool isMyStaminaDecred; 
	private bool isGameStarted;

	private void msStaminaDecrReq(){
		Debug.Log ("DecrStamina Req sent");
		// The count starts at 1 for the master itself, so it reaches playerCount once every other
		// player has replied. For example, with three players: 1 + 2 replies = 3.
		count_stamina = 1;
		isMyStaminaDecred = false;
		peer.Send ("crStaminaDecr", new Dictionary<string, string>(), null); 
	}

	private void msStartGame(){
		if (isGameStarted) {
			return;
		}
		// The flag makes the timeout calls and any late replies that reach here after the start do
		// nothing.
		isGameStarted = true;
		OnlineManager.isMasterClient = true;
		// The new room name is kept in OnlineManager for the next scene and also sent to the other
		// players.
		OnlineManager.roomName = ScreenUtil.generateUniqueId(5);
		OnlineManager.roomMemberNum = PhotonNetwork.room.playerCount;
		
		Debug.Log ("Master: Game Starting with roomname "+OnlineManager.roomName);
		
		// The RPC is sent before LeaveRoom so it goes out while the master is still in the room.
		this.PhotonView.RPC("crStartGame", PhotonTargets.Others, OnlineManager.roomName);
		PhotonNetwork.LeaveRoom ();
	}

	/// <summary>
	/// A null message means the master's own decrement; a non-null message is one client's reply.
	/// Every call also schedules msStartGame after STAMINA_TIMEOUT, so the game starts even when
	/// some replies are missing.
	/// </summary>
	private void mrStaminaOK(Dictionary<string, string> mes=null){
		Debug.Log ("ok called");
		if (mes == null) {
			isMyStaminaDecred = true;
		} else {
			count_stamina ++;
		}
		if (count_stamina == PhotonNetwork.room.playerCount && isMyStaminaDecred) {
			msStartGame ();
		}
		SimpleTimer.setTimer (STAMINA_TIMEOUT,  msStartGame);
	}

	private void csStaminaDecred(object response){
		Debug.Log ("csStaminaDecred()");
		//cs: rewrite player data
		if (response!=null){
			Server.Player p = Server.Player.myPlayer();				
			p.json = (Server.Player.PlayerJSON)response;
			p.saveAsMe();
		}

		
		// The non-null message makes the master count this reply instead of treating it as its own
		// decrement.
		peer.Send ("mrStaminaOK", new Dictionary<string, string>() {
			{"fromClient", "true"}
		} , null); // flow end
	}

	private void crStaminaDecr(Dictionary<string, string> mes){
		Debug.Log ("crStaminaDecr()");
		// A ready client hides its status, blacks out and decrements its stamina. An unready one
		// leaves the room and returns to Street once the dialog is dismissed.
		if (IsReady) {
			ORManager.GetComponent<ORManager>().ForceStatusDestroy();
			ORManager.GetComponent<ORManager>().DisturbStatus = true;
			blackOut();
			new Server.Request<Server.Player.PlayerJSON> ().SendreqAsync ("staminaDecr,id="+Server.Player.myPlayer().playerid+",amount="+Mission.selectedData.Stamina, 
			                                                               csStaminaDecred);
		} else {
			PhotonNetwork.LeaveRoom();
			SimpleDialog.showDialog(DialogPrehab, LanguageManager.getString(69), delegate() {
				Application.LoadLevel("Street");
			});
		}

	}

	
	[RPC]
	public void crStartGame(string roomName){
		Debug.Log ("Client: Game Starting with roomname "+roomName);
		// Clients store the master's room name and non-master role before leaving the room.
		OnlineManager.isMasterClient = false;
		OnlineManager.roomName = roomName;

		PhotonNetwork.LeaveRoom ();
		print ("receive loadlevel");
	}
}
