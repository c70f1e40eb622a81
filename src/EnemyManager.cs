/*
 * Tracks the live enemies in a static list and builds enemies and the goal object from mission
 * GameData through EnemyGenerater. In MMO mode Update rebuilds the list every frame from the
 * network objects. Otherwise enemies join it through registerEnemy, which also gives each one a
 * radar marker. In debug mode addEnemy schedules exportData, which writes the current enemies and
 * goal to a string, destroys them and rebuilds them from that string. killTitan and assistTitan
 * update the result counters and messages, and onMarkerClick turns a marker name into an anchor
 * shot.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour {
	/// <summary>
	/// Running total of generated enemies, reset by buildTitans and reset(), and used as the id
	/// base for each titan group.
	/// </summary>
	public static int enemyNum=0;
	public static ListX<BasicEnemy> enemies;
	public static EnemyManager manager;
	public GameData data;

	public GameObject goalPrehab;
	public static float goalRad;// goal rad

	// Use this for initialization
	void Start () {
		manager=this;
	}
	
	// Update is called once per frame
	void Update () {
		if (OnlineManager.isMMOMode && MMONetwork.isReady) {
			
			try {
				// Each network object is mapped through GetComponent<BasicEnemy>. If this throws,
				// the warning is logged and the previous list stays in place.
				enemies = new ListX<GameObject> (MMONetwork.objects.Values).FindAll<BasicEnemy>((gameobj) => {
					return gameobj.GetComponent<BasicEnemy> ();
				});
			} catch {
				Debug.LogWarning("[EnemyManager] MMONetwork is not ready");
			}
		}
	}

	public void addEnemy(bool isDebugMode){
		if(isDebugMode){
			// exportData runs on a 0.01 s timer rather than immediately, so it reads whatever
			// enemies have registered by then.
			SimpleTimer.setTimer(0.01f,exportData);

			GameObject g=GameObject.Find("goal");
			if(g!=null){
				// goalRad is the distance from the goal centre to its "edge" child; an edge offset
				// of (3,0,4) gives 5.
				goalRad= (Player.findObject(g.transform,"edge").transform.position - g.transform.position).magnitude;
			}
			GameManager.manager.goal=g;

		}else{
			if(GameManager.manager.mission.gameData.titans.Length!=0){
				buildTitans(GameManager.manager.mission.gameData);
			}

		}
	}
	
	void buildTitans(GameData t_data){
		data=t_data;
		int depth=0;
		enemyNum=0;
		Debug.Log("DATA :"+data.titans.Length);
		// Ids are assigned cumulatively: groups with generateNum 3 and 2 get ids 0 and 3, and
		// enemyNum ends at 5.
		foreach (GameData.TitanData titan in data.titans){
			Debug.Log("TITAN :"+titan.prehabName);
			titan.id=enemyNum;
			EnemyGenerater.Init(titan);
			enemyNum+=titan.generateNum;
		}

		if (data.isGoalExist){
			GameObject g=(GameObject)Instantiate(goalPrehab);
			g.name="goal";
			g.transform.position=data.goalPos;
			g.transform.localScale=data.goalScale;
			goalRad= (Player.findObject(g.transform,"edge").transform.position - g.transform.position).magnitude;
			GameManager.manager.goal=g;
		}else{
			GameManager.manager.goal=null;
		}
	}

	void exportData(){
		string[] kyos;
		try {
			// If no enemy has registered, enemies is null and Count throws, so the export is
			// abandoned here.
			kyos=new string[enemies.Count];
		}catch {
			Debug.LogWarning("[export data] There is no kyojins");
			return;
		}
		foreach(BasicEnemy kyo in enemies){
			kyos[enemies.IndexOf(kyo)]=GameData.TitanData.stringWithTitan(kyo);
		}
		string goal="null";
		GameObject g=GameObject.Find("goal");
		if(g!=null){
			goal=string.Join("#",new string[]{ScreenUtil.stringFromVector3(g.transform.position),ScreenUtil.stringFromVector3(g.transform.localScale)});
		}
		// The result is the enemy strings joined by "#", then "/", then either the goal as
		// "position#scale" or "null".
		string[] dataExports=new string[]{ScreenUtil.Join(kyos, "#"),goal};
		string ret=string.Join("/",dataExports);
		Debug.Log(ret);
		if(GameObject.Find("goal")!=null){
			GameObject.Destroy(GameObject.Find("goal"));
		}
		foreach(BasicEnemy kyo in enemies){
			if(kyo.radar!=null){
				kyo.radar.delete();
			}
			kyo.titanNav.StopNavigation();
			GameObject.Destroy(kyo.gameObject);
		}
		enemies=null;
		// The enemies and goal are destroyed first, so the rebuild from the exported string does
		// not duplicate them.
		buildTitans(new GameData(ret));
	}

	public static void reset(){
		enemyNum=0;
		enemies=null;
	}

	public static void registerEnemy(BasicEnemy e){
		// The list is created lazily on first registration, because reset() and exportData leave
		// it null.
		if(enemies==null){
			enemies=new ListX<BasicEnemy>();
		}
		if(e is FemaleEnemy){
			// FemaleEnemy targets show cyan on the radar and all others show red.
			e.radar=RaderManager.manager.addTarget(e.gameObject, Color.cyan, 30);
		}else{
			e.radar=RaderManager.manager.addTarget(e.gameObject, Color.red, 30);
		}
		enemies.Add(e);
	}

	public void onMarkerClick(GameObject g){
		// Marker names have the form "<networkId>@<childName>", so "12@neck" aims at the child
		// "neck" of enemy 12.
		string[] names=g.name.Split(new string[]{"@"},System.StringSplitOptions.None);
		string targetId=names[0];
		Transform target=Player.findObject(findEnemyByNetworkId(targetId).transform,names[1]).transform;
		Player.myPlayer.shootTo(target.position,target);
		FingerManager.isAnchorEnabled=false;
		// Anchors stay off until anchorEnable runs 0.1 s later.
		SimpleTimer.setTimer(0.1f,anchorEnable);
		if(names[1].Contains("neck")&&GameManager.manager.isTutorial){
			TutorialPointerManager.manager.tutorialListener("kyojin_neck");
		}

	}
	void anchorEnable(){
		FingerManager.isAnchorEnabled=true;
	}

	public void killTitan(BasicEnemy e,bool isMe,string killername){
		if (OnlineManager.isMMOMode) {
			OutdoorGameManager.instance.KilledTitan (e, isMe,killername);
		}
		enemies.Remove(e);
		e.radar.delete();
		if(isMe)
		{
			// The local kill count always increases, but the message is shown only in a Photon
			// room or MMO mode.
			Result.lastResult.rank.killnum+=1;
			if(PhotonNetwork.inRoom||OnlineManager.isMMOMode)MessageManager.Add("　",LanguageManager.getString(10)+LanguageManager.getString(11)+Result.lastResult.rank.killnum+"!",3);
		}else if(PhotonNetwork.inRoom||OnlineManager.isMMOMode){
			MessageManager.Add("　",killername+LanguageManager.getString(12),3);
			// An assist is counted only when another player made the kill.
			if(e.isAssistedByMe){
				assistTitan(e);
			}
		}
		Debug.Log("killnum="+Result.lastResult.rank.killnum);
		SubtitleManager.playSubtitle("killnum="+Result.lastResult.rank.killnum);
	}
	public void assistTitan(BasicEnemy e){
		Result.lastResult.rank.killsupportnum+=1;
		MessageManager.Add("　",LanguageManager.getString(13),3);
	}

	public static int VIEW_ID_BASE_NUM=893;
	public static BasicEnemy findEnemyByNetworkId(string id) {
		// In MMO mode the id is a network object id. Otherwise it is parsed as a Photon viewID and
		// matched by a linear scan, returning null if nothing matches.
		if (OnlineManager.isMMOMode) {
			return MMONetwork.findByObjId (id).GetComponent<BasicEnemy>();
		} else {
			int v_id = int.Parse (id);
			foreach (BasicEnemy e in enemies) {
				if (e.photonView.viewID == v_id) {
					return e;
				}
			}
			return null;
		}

	}
}
