/*
 * Wraps a single MMOConnecter in static calls that send space-separated text commands, and routes
 * the connecter's replies back into game objects and callbacks. Connect creates the connecter
 * GameObject and the shared state once; every other call depends on it, because they all use the
 * static instance and con. A networked object is created by a round trip: the send stores a
 * completion callback under the object id, and OnRecvMake spawns the resource, registers it in
 * objects and then fires that callback. Replies for user lists, room lists, room info and time
 * limits are matched to requests through FIFO queues. Create, join, leave and start each keep a
 * single callback slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MMONetwork {

	public const string MESSAGE_TAG_MESSAGE = "[Message]:";
	List<GameObject> objs;
	
	private static MMOConnecter con;
	private static MMONetwork instance;
      public static string myId;
	private static GameObject root;
	private static System.Action ReadyDelegate;
	private static System.Action FailedDelegate;
	private static System.Action<string> VersionInvalidDelegate;

	public static bool isReady=false;

	/// <summary>
	/// Forwards to the connecter, so it is only usable after Connect has created it.
	/// </summary>
	public static bool isSendPos {
		set {
			con.isSendPos = value;
		}
		get {
			return con.isSendPos;
		}
	}

	/// <summary>
	/// Completion callbacks keyed by object id; Instantiate adds them and OnRecvMake removes them
	/// once run.
	/// </summary>
	private static Dictionary<string,System.Action<GameObject>> makeDones;
	/// <summary>
	/// Every networked GameObject spawned by OnRecvMake, keyed by object id. OnRecvDestroy removes
	/// entries, and findByObjId reads them.
	/// </summary>
	public static Dictionary<string, GameObject> objects;

	public static System.Action<MMORoom> RoomStatusChangedDelegate;
	public static System.Action<System.Action> RoomLeaveDelegate;
	public static System.Action RoomGameStartDelegate;
    public static System.Action RoomGameEndDelegate;
	public static System.Action<MMOScore> RoomTitanDownDelegate;
	public static System.Action DisconnectedDelegate;


	#region APIs
	/// <summary>
	/// If a GameObject named MMOConnecter already exists, this only logs a warning. A second call
	/// therefore keeps the first call's id and callbacks.
	/// </summary>
	public static void Connect(string my_id, System.Action Ready=null, System.Action Failed=null,System.Action<string> VersionInvalid=null){
		Debug.Log ("[MMONetwork] Connect start.");
              
		if (GameObject.Find ("MMOConnecter")==null) {
                    isReady = false;
                    instance = new MMONetwork();

			GameObject m = new GameObject ();
			m.name = "MMOConnecter";
			m.transform.rotation=Quaternion.identity;
			m.transform.position=Vector3.zero;
			root = m;

			con = m.AddComponent<MMOConnecter> ();
                    con.network = instance;
			
			// The handler is copied now, so assigning DisconnectedDelegate after Connect does not
			// reach the connecter.
			con.DisconnectedDelegate = DisconnectedDelegate;
			MMOConnecter.myId = my_id;
			con.myId_debug = my_id;
                    myId = my_id;
                    ReadyDelegate = Ready;
                    FailedDelegate = Failed;
			VersionInvalidDelegate = VersionInvalid;
			objects = new Dictionary<string, GameObject>();
			makeDones = new Dictionary<string,System.Action<GameObject>>();



			// Room is cleared as well, so a fresh connection starts outside any room.
			instance.playerRequests = new Queue<System.Action<ListX<MMOUser>>> ();
                    Room = null;
               } else {
			Debug.LogWarning("[MMONetwork] connecter is already exsisted.");
		}
	}
   
	public static void DisconnectAndReconnect(){
		con.Disconnect (true);
	}
	public static void DisConnect(){
		con.Disconnect (false);
	}
		/// <summary>
		/// Any failed lookup, whether a missing key or a null id, yields null instead of throwing.
		/// </summary>
		public static GameObject findByObjId ( string objId)
		{
			try {
				return  objects [objId];
			} catch {
				return null;
			}

		}

	/// <summary>
	/// Fires ReadyDelegate only on the first call after Connect; later calls are ignored while
	/// isReady stays true.
	/// </summary>
	public void onReady(){
		if (!isReady) {
			isReady = true;
			if (ReadyDelegate != null)
				ReadyDelegate ();

		}

	}
	public  void onConnectFailed(){
		if (FailedDelegate != null)
			FailedDelegate ();
	}
	public void onVersionInvalid(string version){
		if (VersionInvalidDelegate != null)
			VersionInvalidDelegate (version);
	}


	/// <summary>
	/// Asks ScreenUtil.generateUniqueId(30) for a fresh object id, then defers to the overload that
	/// takes an explicit id.
	/// </summary>
	public static void Instantiate(string objectName,Vector3 position,Quaternion rotation,System.Action<GameObject> makeDone=null){
		Instantiate (objectName , position , rotation, ScreenUtil.generateUniqueId(30),makeDone);
	}

	public static void Instantiate(string objectName,Vector3 position,Quaternion rotation,string ObjId,System.Action<GameObject> makeDone=null){
		// Dictionary.Add throws for an id that is already pending, so each id can have only one
		// outstanding make at a time, even with a null callback.
		makeDones.Add (ObjId, makeDone);
		instance._SendMake (ObjId, objectName, position, rotation);

	}

	void _SendMake(string objid , string fileName , Vector3 position , Quaternion rotation){
		// Position and rotation are packed into one comma-joined token. Position x and z are also
		// sent as separate fields, formatted with the invariant culture so the decimal separator
		// does not depend on the locale.
		string rot = ScreenUtil.stringFromVector3 (position) + "," + ScreenUtil.stringFromQuaternion (rotation);
			Debug.Log ("[SENDMAKE] " + objid + " [" + fileName + "] (" + position.x + "," + position.z + ")");
			con.Send ("SENDMAKE " + (new ListX<string> (new string[]{objid, fileName, position.x.ToString(System.Globalization.CultureInfo.InvariantCulture), position.z.ToString(System.Globalization.CultureInfo.InvariantCulture), rot}) as ListX<string>).Join (" "));
	}

	/// <summary>
	/// Spawns the local copy of a networked object. data is split at commas: item 0 is read as the
	/// position and item 1 as the rotation.
	/// </summary>
	public void OnRecvMake(string objid,string fileName,string ownerId,string data,MMOTitan titanData=null){
		// A duplicate id is refused, so a repeated make message never spawns a second copy.
		if (objects.ContainsKey (objid)) {
			Debug.LogError("[OnRecvMake] already exist "+objid);
			return;
		}

		ListX<string> actions = ListX<string>.listWithSplit (data , ",");
		Vector3 pos = ScreenUtil.vector3FromString( actions [0]);
		Quaternion rot = ScreenUtil.quaternionFromString(actions[1]);

		// fileName must name a Resources prefab that carries an MMOSync component, and also a
		// BasicEnemy component when titanData is given, since both are fetched below without
		// checks.
		GameObject g = (GameObject) GameObject.Instantiate(Resources.Load (fileName), pos, rot);
		MMOObject mObj = g.AddComponent<MMOObject> ();
		if (titanData != null) {
			g.GetComponent<BasicEnemy>().titanData = titanData;
			GameData.TitanData data2 = new GameData.TitanData(titanData.initdata);
			data2.Set(g);
		}
		g.GetComponent<MMOSync> ().mmoObject = mObj;

		// Parenting under the connecter root groups all networked objects; MMONetTest averages
		// these children to aim its camera.
		g.transform.parent = root.transform;


		mObj.objId = objid;
		mObj.ownerId = ownerId;

		objects.Add (objid, g);

              Debug.Log("[OnRecvMake] successfully make " + objid);

		// The callback is not run at once but through ThreadUtil.Handle and a 0.01 s SimpleTimer.
		// A null callback entry is just removed, and an id with no entry fires nothing.
		ThreadUtil.Handle (()=>{
			SimpleTimer.setTimer(0.01f,delegate() {
				Debug.Log("[OnRecvMake] Make Delegate Invoked." + objid);
				if( makeDones.ContainsKey(objid) && makeDones[objid] == null)
					makeDones.Remove(objid);
				if( makeDones.ContainsKey(objid)){
					makeDones[objid](g);	
					makeDones.Remove(objid);
				}

			});
		}
		);

	}
	#endregion
	#region Message RPC
	
	public static void SendMessage(string playerId,string message){
		instance._SendMessage (playerId, message);
	}
	void _SendMessage(string id,string data){
		con.Send("MESSEND "+ScreenUtil.Join(new string[]{id,data}," "));
	}
	
	public void OnRecvMessage(string id , string data){
		Debug.Log ("[MMONetwork] client("+id+") saids :"+data);

		// Only data starting with MESSAGE_TAG_MESSAGE reaches OutdoorChat, with every occurrence
		// of the tag stripped. Any other message is only logged.
		if (data.StartsWith (MMONetwork.MESSAGE_TAG_MESSAGE)) {
			OutdoorChat.ReceiveFromBattle(id, data.Replace(MMONetwork.MESSAGE_TAG_MESSAGE , string.Empty));
		}
	}
	#endregion

	#region RPC
	
	public class MMOUser{
		public string id { get; set;}
		public Vector2 position { get; set;}
	}	
 
	public static void SendRPC(MMOObject obj , string methodName , ListX<string> methodInfo){
		instance._SendRPC (obj.objId , methodName , methodInfo);
	}

	void _SendRPC(string objid , string methodName , ListX<string> methodInfo)	{
		// The method name goes first, followed by the arguments, all joined by <SEP>. For example,
		// RPC("PlaySoundFromRPC", "hit", "1") on object a1 sends SENDRPC a1
		// PlaySoundFromRPC<SEP>hit<SEP>1.
		string info = "SENDRPC "+ ( new ListX<string>(new string[]{objid , (methodInfo.Cons(methodName) as ListX<string>).Join("<SEP>")}) as ListX<string>).Join(" ");
		con.Send (info);
	}

	/// <summary>
	/// Takes the first &lt;SEP&gt; item as the method name and the rest as arguments. It then
	/// invokes each public instance method of that name on every MMORPCReceiver of the target.
	/// Arguments stay strings, so RPC methods must take exactly that many string parameters.
	/// </summary>
	public void OnRecvRPC(string objid , string data){
		ListX<string> info = StringExtensions.Split(data ,"<SEP>").ToListX<string>();
		string methodName = info[0];
		ListX<string> methodInfo = info.Tail;
	
		GameObject targ = findByObjId (objid);
		if (targ == null) {
			Debug.LogWarning ("[RPC] No Such Target " + objid);
			return;
		}
		int invokedCount = 0;
		foreach( MMORPCReceiver com  in targ.GetComponents<MMORPCReceiver>()){
			System.Reflection.MethodInfo targetmethod = com.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
			if(targetmethod!=null && IsRPCMethod(targetmethod)){
				targetmethod.Invoke(com,methodInfo.ToArray ());
				invokedCount ++;
			}
		}
		if (invokedCount == 0) {
			Debug.LogError("[OnRecvRPC] NO METHOD FOUND : " + methodName + "(" + data + ")"+"  [objid:"+objid+"]");
		}
	}

	/// <summary>
	/// Only methods declared on a subclass of MMORPCReceiver, and not property accessors or other
	/// special-name members, can be called. Members of MonoBehaviour or of MMORPCReceiver itself
	/// are therefore unreachable by name.
	/// </summary>
	static bool IsRPCMethod(System.Reflection.MethodInfo method){
		System.Type declaring = method.DeclaringType;
		return declaring != null && declaring.IsSubclassOf(typeof(MMORPCReceiver)) && !method.IsSpecialName;
	}
	#endregion
	#region Serialize
	public static void SendSerialize(MMOObject obj , ListX<string> serialize_data){
		instance._SendSerialize (obj.objId , obj.gameObject.transform.position , serialize_data);
	}
	/// <summary>
	/// Position x and z travel beside the payload, formatted with the invariant culture; the
	/// payload items are joined by &lt;SEP&gt;.
	/// </summary>
	void _SendSerialize(string objid , Vector3 pos , ListX<string> serialize_data){
		con.Send ("SENDSERIALIZE " + (new ListX<string>(new string[]{objid , pos.x.ToString(System.Globalization.CultureInfo.InvariantCulture) , pos.z.ToString(System.Globalization.CultureInfo.InvariantCulture) , serialize_data.Join ("<SEP>")})).Join (" "));
	}
	 
	/// <summary>
	/// Ownership is taken from every serialize message, even when data is the literal string null
	/// and carries no state to apply.
	/// </summary>
	public void OnRecvSerialize(string objid,string ownerId,string data){
		GameObject targ = findByObjId (objid);
		if (targ == null) {
			Debug.LogWarning ("[OnRecvSerialize] object " + objid + " is not in the scene.");
			return;
		}

		MMOObject mObj = findByObjId (objid).GetComponent<MMOObject> ();
		mObj.ownerId = ownerId;

		if (data == "null")
			return;

		ListX<string> list = ListX<string>.listWithSplit (data, "<SEP>");
		mObj.OnSerialized (list);
	}
	#endregion
	#region Destroy
	public static void SendDestroy(MMOObject obj){
		instance._SendDestroy (obj.objId);
	}
	
	void _SendDestroy(string objid){
		con.Send ("SENDDESTROY " + objid);
	}
	
	/// <summary>
	/// Destroys the GameObject and drops its id, so later RPC or serialize messages for it are
	/// logged as missing.
	/// </summary>
	public void OnRecvDestroy(string objid){
		if (findByObjId (objid) == null) {
			Debug.LogWarning("[OnRecvDestroy] no such object :" + objid);
			return;
		}
		Debug.Log("[OnRecvDestroy] successfully destroyed s:" + objid);
		GameObject.Destroy (findByObjId (objid));
		objects.Remove(objid);
	}
	#endregion
	#region Owner
	public void OnRecvOwner(string objid,string ownerId){
		GameObject targ = findByObjId (objid);
		if (targ == null) {
			Debug.LogWarning ("[OnRecvSerialize] object " + objid + " is not in the scene.");
			return;
		}
		MMOObject mObj = findByObjId (objid).GetComponent<MMOObject> ();
		
		mObj.ownerId = ownerId;
		Debug.Log ("[OnRecvOwner] owner of '" + mObj.gameObject.name + "(" + objid + ")' is change to '" + ownerId + "'.");
	}
     
	#endregion
	#region PlayerList

	/// <summary>
	/// Callbacks for SENDREQALLUSERS in send order. Each reply dequeues the oldest one, so replies
	/// are assumed to arrive in request order.
	/// </summary>
	Queue<System.Action<ListX<MMOUser>>> playerRequests;

	public static void GetAllUsersList(System.Action<ListX<MMOUser>> callback){
		instance._SendReqAllUsers (callback);
	}

	public void _SendReqAllUsers( System.Action<ListX<MMOUser>> callback){
		string info = "SENDREQALLUSERS";
		Debug.Log ("[MMONetwork] " + info);
		playerRequests.Enqueue (callback);
		con.Send (info);

	}

	public void OnRecvReqAllUsers(ListX<MMOUser> list){
		Debug.Log ("[OnRecvReqAllUsers] list received :" + list.Map<string>(l=>l.id).Join(","));

		System.Action<ListX<MMOUser>> action = playerRequests.Dequeue ();

		action (list);
	}

	#endregion


	#region ROOM

	public static MMORoom Room;
      
      	/// <summary>
      	/// These queues are created on first use and pair each response with the oldest pending
      	/// request.
      	/// </summary>
      	static Queue<System.Action<ListX<MMORoom>>> roomListQueue;
	/// <summary>
	/// Single-slot callbacks: a second request before the reply replaces the first callback, so
	/// only the latest caller is notified.
	/// </summary>
	static System.Action onCreateRoom;
	static Queue<System.Action<MMORoom>> roomInfoQueue;
	static System.Action<bool> onJoined;
	static System.Action onLeaved;
	static System.Action onStarted;
	static Queue<System.Action<string, int>> timeLimitQueue;


	public static void ReqRoomList(System.Action<ListX<MMORoom>> callback){
		if (roomListQueue == null)
			roomListQueue = new Queue<System.Action<ListX<MMORoom>>> ();

		roomListQueue.Enqueue (callback);
		instance._ReqRoomList ();
	}

	void _ReqRoomList(){
		con.Send ("REQROOMLIST");
	}
	public void OnRespondRoomList(ListX<MMORoom> rooms){
		System.Action<ListX<MMORoom>> action = roomListQueue.Dequeue ();
		action (rooms);
	}


	public static void ReqCreateRoom(string mode , int MaxNum , int TimeLimitSec , string name , System.Action OnCreateRoom){
		onCreateRoom = OnCreateRoom;
		instance._ReqCreateRoom (mode , MaxNum , TimeLimitSec ,name);
	}

	void _ReqCreateRoom(string mode , int MaxNum , int TimeLimitSec, string name){
		
		// The fields are space-joined in a fixed order: mode, size, time limit, guild, name, level
		// and rating. A null guild is sent as the word none.
		ListX<string> list = new ListX<string> (new string[]{"REQCREATEROOM",mode, MaxNum+"" , TimeLimitSec+"" , (GuildAccount.Me.guild == null ? "none" : GuildAccount.Me.guild) , name , Server.Player.myPlayer().json.playerlevel+"" , GuildAccount.Me.rating+""});

		con.Send (list.Join (" "));
	}
	public void OnRespondCreateRoom(string teamId,MMORoom room){
		Room = room;
		onCreateRoom();
	}
	

	/// <summary>
	/// Without a roomId the current Room's id is used, which requires a room to have been created
	/// or joined.
	/// </summary>
	public static void ReqRoomInfo(System.Action<MMORoom> callback , string roomId=null){

		if (roomInfoQueue == null)
			roomInfoQueue = new Queue<System.Action<MMORoom>> ();
		
		roomInfoQueue.Enqueue (callback);

		if (roomId == null)
			roomId = Room.id;

		instance._ReqRoomInfo (roomId);
	}
	
	void _ReqRoomInfo(string roomId){
		ListX<string> list = new ListX<string> (new string[]{"REQROOMINFO",roomId});

		con.Send (list.Join (" "));
	}
	public void OnRespondRoomInfo(MMORoom room){
		System.Action<MMORoom> action = roomInfoQueue.Dequeue ();

		action (room);
	}


	public static void ReqJoinRoom(string roomId , System.Action<bool> callback){
		onJoined = callback;
		instance._ReqJoinRoom (roomId);

	}

	void _ReqJoinRoom(string roomId){
		ListX<string> list = new ListX<string> (new string[]{"REQJOINROOM",roomId , GuildAccount.Me.guild == null ? "none" : GuildAccount.Me.guild, Server.Player.myPlayer().json.playerlevel+"" , GuildAccount.Me.rating+""});
		
		con.Send (list.Join (" "));
	}
	/// <summary>
	/// Room changes only on success, but the join callback always fires with the result.
	/// </summary>
	public void OnRespondJoinRoom(bool isSucceed, string teamId , MMORoom room){
		if (isSucceed) {
			Room = room;
		}
		onJoined (isSucceed);

	}
	public static void ReqLeaveRoom( System.Action callback){
		onLeaved = callback;
		instance._ReqLeaveRoom ();
	}
	void _ReqLeaveRoom(){
		ListX<string> list = new ListX<string> (new string[]{"REQLEAVEROOM" , Room.id});
		
		con.Send (list.Join (" "));

	}
	/// <summary>
	/// Clears Room, then calls onLeaved and RoomLeaveDelegate with null; both must have been set.
	/// </summary>
	public void OnRespondLeaveRoom(){
		Room = null;

		onLeaved ();
		RoomLeaveDelegate (null);
	}

	public static void SendStartGame(System.Action callback){
		onStarted = callback;
		string roomId = Room.id;


		instance._SendStartGame (roomId);
	}
	void _SendStartGame(string roomId){
		ListX<string> list = new ListX<string> (new string[]{"REQSTARTGAME" , roomId});

		con.Send (list.Join (" "));
	}
	/// <summary>
	/// Fires both the requester's callback and the general start delegate, whereas OnRecvStartGame
	/// fires only the general one.
	/// </summary>
	public void OnRespondStartGame(MMORoom room){
		Room = room;

		onStarted ();
		RoomGameStartDelegate ();
	}

	public void OnRecvStartGame(MMORoom room){
		Room = room;
		RoomGameStartDelegate ();
	}
	/// <summary>
	/// Reads the current Room and its own team, so it needs a joined room and a titan with an
	/// MMOObject.
	/// </summary>
	public static void SendAddScore(BasicEnemy titan){
		string roomId = Room.id;
		string teamId = Room.myTeam.id;

		instance._SendAddScore (roomId, titan.mmoObject.objId, teamId);
	}
	
	void _SendAddScore(string roomId, string titanId , string teamId){
		ListX<string> list = new ListX<string> (new string[]{"SENDADDSCORE" , roomId , titanId , teamId});

		con.Send (list.Join (" "));
		Debug.Log ("[MMONetwork] SendAddScore!");
	}
	public void OnRecvAddScore(string titanId , MMORoom room){
		Room = room;

		// The downed titan is looked up only in room.myTeam.titans, by titanId.
		RoomTitanDownDelegate (room.myTeam.titans.Find (t=>t.titanId == titanId));

	}

	public void OnRecvEndGame( MMORoom room){
		Room = room;

		RoomGameEndDelegate ();
	}

	/// <summary>
	/// Listeners receive the previous room, while Room already holds the new one.
	/// </summary>
	public void OnRecvRoomStatusChange(MMORoom room){
		MMORoom old = Room;
		Room = room;
		if (RoomStatusChangedDelegate != null)
			RoomStatusChangedDelegate (old);
	}
	public static void ReqTimeLimit(string roomId,System.Action<string,int> callback){
		if (timeLimitQueue == null)
			timeLimitQueue = new Queue<System.Action<string, int>> ();

		timeLimitQueue.Enqueue (callback);
		instance._ReqTimeLimit(roomId);
	}
	void _ReqTimeLimit(string roomId){
		ListX<string> list = new ListX<string> (new []{"REQTIMELIMIT",roomId});

		con.Send (list.Join (" "));
	}

	public void OnRespondTimeLimit(string roomId,int timeLeft){
		System.Action<string, int> action = timeLimitQueue.Dequeue ();

		action (roomId , timeLeft);
	}
	#endregion
}

/// <summary>
/// Network identity of a spawned object. While ownerId equals the local id, it sends its MMOSync
/// state every 0.1 s; otherwise it applies states that arrive through OnSerialized.
/// </summary>
public class MMOObject : MonoBehaviour {
	public string objId = string.Empty;
	public string ownerId = string.Empty;

	public bool isMine {
		get { return ownerId == MMONetwork.myId;}
	}

	MMOSync sync;
	const float SerializeRate = 0.1f;

	public int SendSerializeCount=0;
	public int RecvSerializeCount=0;

	void Start(){
		SendSerializeCount = 0;
		RecvSerializeCount = 0;
		sync = GetComponent<MMOSync> ();
	}

	private float prevSendTime;
	void Update(){
		if (isMine) {
			// prevSendTime starts at 0, so the first send happens in the first frame after 0.1 s
			// of game time.
			if (Time.time - prevSendTime > SerializeRate) {
				prevSendTime=Time.time;
				SendSerializeCount ++;
				MMONetwork.SendSerialize (this, sync.SendSerialize ());
			}
		}
	}
	
	/// <summary>
	/// Incoming state is applied only to objects owned by another id. sync stays null until Start
	/// has run.
	/// </summary>
	public void OnSerialized(ListX<string> data){
		if(!isMine){
			if(sync ==null){
				Debug.LogWarning("[MMOObject: OnSerialized] Sync object is not Ready.");
				return;
			}
			RecvSerializeCount++;
			sync.OnSerialized (data);
		}else{

		}
	}
	
	
	public void RPC( string methodName , params string[] args){
		MMONetwork.SendRPC (this , methodName , new ListX<string>(args));
	}
}
public class MMOStream {
}
/// <summary>
/// SendSerialize output and OnSerialized input must share one list layout, since each side reads
/// what the other writes.
/// </summary>
public abstract class MMOSync : MMORPCReceiver {
	public abstract ListX<string> SendSerialize();
	public abstract void OnSerialized(ListX<string> list);
}
public abstract class MMORPCReceiver : MonoBehaviour {
	public MMOObject mmoObject;
}
/// <summary>
/// Logs Max, Min, Join and Tail results for two small ListX lists.
/// </summary>
public class ListTest : MonoBehaviour {

	void Start () {
		ListX<string> list1 = ListX<string>.listWithSplit ("alice bob carol" ," ");

		ListX<int> list2 = new ListX<int>(new int[]{2,6,4,6,1,10});

		Debug.Log (list1.Max + list2.Max);

		Debug.Log (list1.Min);

		Debug.Log (list1.Join ("/"));

		Debug.Log (list2.Tail.Join (","));

	}

	
	void Update () {

	}
}


public class MMOConTest : MonoBehaviour {

	void Start () {
	
		ThreadUtil.Initialize ();
		// Connects with a fixed id and logs READY when the connecter reports ready.
		MMONetwork.Connect ("alice", delegate() {
			Debug.LogWarning("READY!!");
		});
	}
	
	void Update () {

	}
	
	public void GoGame(){
		Application.LoadLevel ("Opening");
		
	}
             
}

public class MMONetTest : MonoBehaviour {

	GameObject me;

	void Start () {

		// Connects with a random 10-character id, then spawns a Cube resource at PlayerPoint and
		// adds a Rigidbody to it in the make callback.
		string myId = ScreenUtil.generateUniqueId (10);

		MMONetwork.Connect (myId, delegate() {
			Transform dest = GameObject.Find("PlayerPoint").transform;

			MMONetwork.Instantiate("Cube",dest.position,dest.rotation,delegate(GameObject g) {
				me = g;

				me.AddComponent<Rigidbody>();
			});

		});
	}

	void Update () {

		if (me != null) {
			if(Input.GetMouseButtonDown(0)){
				// Each axis gets a random push between -1500 and 1500: Random.value - 0.5 lies in
				// -0.5..0.5, which is then multiplied by 3000.
				me.rigidbody.AddForce(new Vector3(UnityEngine.Random.value-0.5f ,UnityEngine.Random.value-0.5f ,UnityEngine.Random.value-0.5f )* 3000);
			}

			Vector3 average=Vector3.zero;
			for(int c = 0;c< GameObject.Find("MMOConnecter").transform.childCount;c++){
				average += GameObject.Find("MMOConnecter").transform.GetChild(c).position;
			}
			// The child count is at least one here, because me was parented under the connecter
			// root when it was made.
			Camera.main.transform.LookAt(average/ GameObject.Find("MMOConnecter").transform.childCount);

		}
	}
}
