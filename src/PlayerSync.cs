/*
 * Keeps a player object in step across the network, through either the MMO transport
 * (SendSerialize/OnSerialized) or Photon (OnPhotonSerializeView). The owner sends its position,
 * rotation and PlayerState. Remote copies snap to the previously received position, estimate
 * velocity from the last two samples and extrapolate it in Update. They also play the animation
 * named by the received index, or follow the hand of the enemy grabbing them. Initialization is a
 * handshake: an uninitialized copy requests, and the owner replies through initialize with its own
 * parameters.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerSync : MMOSync {
	private Player player;
	private Vector3 latestCorrectPos = Vector3.zero;
	private Vector3 lastMovement = Vector3.zero;
	public PlayerState state;
	private float lastTime;
	private bool isMe;
	public RuntimeAnimatorController controller;
	private Animator anim;
	private BasicEnemy grabTarget;
	public VirtualPeer peer;

	void Start () {
		player = GetComponent<Player>();
		// In MMO mode ownership comes from MMOObject and the PhotonView is removed. Outside a
		// Photon room the player always counts as local.
		if(OnlineManager.isMMOMode){
			isMe = GetComponent<MMOObject>().isMine;
			Destroy(GetComponent<PhotonView>());
		} else {
			isMe = GetComponent<PhotonView>().isMine || !PhotonNetwork.inRoom;
		}
		
		latestCorrectPos = transform.position;
		lastMovement = Vector3.zero;
		state = player.state;
		anim = GetComponent<Animator>();
		if (!isMe) {
			// Only remote copies swap in this controller, which is then driven by the received
			// "num" and "Change" values.
			anim.runtimeAnimatorController = controller;
		}
		grabTarget = null;
		
		if(!OnlineManager.isMMOMode){
			peer = VirtualPeer.Create(this);
		}
	}
		
	void Update(){
		if(OnlineManager.isMMOMode && !player.initialized){
			Debug.Log("[PlayerSync] initialize Request sent : "+mmoObject);
			// This request repeats every frame until player.initialized becomes true.
			mmoObject.RPC("initializeRequest");
		}
		
		state = player.state;
		if (!isMe) {
			// "Change" fires only while the animator is not already in the state named for the
			// received index, so each change triggers once.
			if (!ScreenUtil.stateEquals (anim, state.animNames [state.animType])) {
				anim.SetTrigger ("Change");
			}
			anim.SetInteger ("num", state.animType);
			if (state.grabbingKyojinId == "-1") {
				grabTarget = null; 
				// lastMovement is in units per second; for example, (6,0,0) moves the copy 0.1
				// unit over a 1/60 s frame.
				transform.localPosition += lastMovement * Time.deltaTime;
			} else {
				if (grabTarget == null) {
					// The enemy's id is matched as a string: the MMO object id in MMO mode,
					// otherwise the Photon view id. An exception while enumerating means enemies
					// are not ready yet, so the frame is skipped.
					try{
						foreach(BasicEnemy e in EnemyManager.enemies){
							if((OnlineManager.isMMOMode?e.mmoObject.objId:e.photonView.viewID.ToString())==state.grabbingKyojinId){
								grabTarget = e;
								break;
							}
						}
					} catch {
						Debug.LogWarning("[PlayerSync] Grab Target is not ready.");
						return;
					}
				}	
				// With no match, the pose is left alone and the lookup is retried next frame.
				if (grabTarget == null) {
					return;
				}
				transform.position = grabTarget.handMarker.transform.position;
				transform.rotation = grabTarget.handMarker.transform.rotation;
			}
		}
	}
	
	public override ListX<string> SendSerialize(){
		if (!state.isInitialized) {
			state = new PlayerState ();
		}
		Vector3 pos = transform.position;
		Quaternion rot = transform.rotation;
		// The list has three fields: position, rotation and the state string. OnSerialized reads
		// the same indices.
		return new ListX<string>(new string[]{ScreenUtil.stringFromVector3(pos), ScreenUtil.stringFromQuaternion(rot),state.ToString()});
	}
	
	public override void OnSerialized(ListX<string> list){
		if (!state.isInitialized) {
			state = new PlayerState ();
		}
		Vector3 pos = ScreenUtil.vector3FromString (list [0]);
		Quaternion rot = ScreenUtil.quaternionFromString (list [1]);
		// The state is applied even when the pose below turns out to be invalid.
		state.Set (list [2]);
		if(ScreenUtil.isInvalidValue(pos) || ScreenUtil.isInvalidValue(rot)){
			Debug.LogWarning("[Serializee] Invalid Position Value");
			return;
		}
		
		
		// If the previous sample was (0,0,0) at 1.0 s and the new one is (3,0,0) at 1.5 s, the
		// velocity is (6,0,0). A zero interval gives non-finite components.
		lastMovement = (pos - latestCorrectPos) / (Time.time - lastTime);
		if(ScreenUtil.isInvalidValue(lastMovement)){
			lastMovement = Vector3.zero;
			return; //移動量が不正な場合
		}
		
		// While myHorse is set, the received pose is not written to the transform.
		if( player.myHorse==null){
			// This snaps to the previous sample, not the new one, and Update extrapolates from
			// there, so the remote copy trails the owner by one update.
			transform.position = latestCorrectPos;
			transform.rotation = rot;
		}
		
		// The baseline moves only after a valid sample. A rejected sample keeps the old baseline,
		// so the next velocity spans a longer interval.
		lastTime = Time.time;
		latestCorrectPos = pos;
	}
	
	public void OnPhotonSerializeView(PhotonStream stream , PhotonMessageInfo info){
		// The writing and reading branches must serialize the same fields in the same order and
		// types; horse_id is not part of the Photon stream.
		if (stream.isWriting) {
			//自分のとき
			if (!state.isInitialized) {
				state = new PlayerState ();
			}
			Vector3 pos	 = transform.localPosition;
			Quaternion rot = transform.localRotation;
			stream.Serialize(ref pos);
			stream.Serialize(ref rot);
			stream.Serialize (ref state.isCharging);
			stream.Serialize (ref state.SmokeEmittion);	
			stream.Serialize (ref state.JetSndVolume);	
			stream.Serialize (ref state.WalkSndType);
			stream.Serialize (ref state.animType);
			stream.Serialize (ref state.grabbingKyojinId);
			stream.Serialize (ref state.playerVisualType);
		} else {
			//他人のとき
			if (!state.isInitialized) {
				state = new PlayerState ();
			}
			Vector3 pos = Vector3.zero;
			Quaternion rot = Quaternion.identity;
			stream.Serialize(ref pos);
			stream.Serialize(ref rot);
			stream.Serialize (ref state.isCharging);
			stream.Serialize (ref state.SmokeEmittion);
			stream.Serialize (ref state.JetSndVolume);
			stream.Serialize (ref state.WalkSndType);
			stream.Serialize (ref state.animType);
			stream.Serialize (ref state.grabbingKyojinId);
			stream.Serialize (ref state.playerVisualType);
			
			// Outside a scene whose name contains "Main", state fields are still read but the pose
			// is ignored.
			if(ScreenUtil.isInvalidValue(pos) || ScreenUtil.isInvalidValue(rot) || !Application.loadedLevelName.Contains("Main")){
				return; //値が不正な場合
			}
			
			lastMovement = (pos - latestCorrectPos) / (Time.time - lastTime);
			if(ScreenUtil.isInvalidValue(lastMovement)){
				lastMovement = Vector3.zero;
				return; //移動量が不正な場合
			}
			transform.position = latestCorrectPos;
			transform.rotation = rot;
			lastTime = Time.time;
			latestCorrectPos = pos;
		}
	}
	
	public void initializeRequest(){
		if(isMe){
			Debug.Log("[PlayerSync] receive initialize request :"+mmoObject.objId);
			// Only the owner replies, sending its own parameters.
			mmoObject.RPC("initialize", PlayerParameters.myParam().toString());
		}
	}
	
	[RPC]
	public void initialize(string str){
		Debug.Log("[PlayerSync] initialized.");
		// The first initialize in a "Main" scene also starts the game if it has not started.
		if(Application.loadedLevelName.StartsWith("Main") && !GameManager.manager.isGameStarted){ 
			print("initialize and gameStart!");
			GameManager.manager.gameStart(true);
		}
		
		if(!GetComponent<Player>().initialized){
			GetComponent<Player>().initialize(new PlayerParameters(str));
			// A non-master Photon client that initializes a remote copy sends its own parameters
			// to the other clients so they can initialize its player.
			if(!OnlineManager.isMMOMode && !PhotonNetwork.isMasterClient){
				Player.myPlayer.photonView.RPC("initialize", PhotonTargets.Others, PlayerParameters.myParam().toString());
			}
		}
	}
	
	[RPC]
	public void MasterGameOver(){
		// The flag check makes the master game-over run only once.
		if(!GameManager.manager.isMasterGameOver){
			GameManager.manager.MasterGameOver();
		}
	}
	
	public void cristaRestore(Dictionary<string,string> mes){
		// mes must contain "name" and "pt", or the lookup throws; "pt" is parsed with invariant
		// culture. A second message follows 2 s later.
		MessageManager.Add(" ", mes["name"]+LanguageManager.getString(27),3f);
		SimpleTimer.setTimer(2f,()=>
		               	MessageManager.Add(" ", LanguageManager.getString(28),2f)
		               	);
		Player.myPlayer.cristaRestore(float.Parse(mes["pt"], System.Globalization.CultureInfo.InvariantCulture),true);
	}
	
	public void ReceiveMessage(string message){
		player.marker.ShowAntena ();
		OutdoorChat.ReceiveFromNeighbor(player,message);
	}
		
	
}
