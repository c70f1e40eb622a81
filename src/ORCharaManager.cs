/*
 * Keeps up to four networked player characters lined up on fixed spawn anchors. Every frame Update
 * gathers the objects named online_player_0 to 3 into OMTransformController. The controller drops
 * destroyed objects, sorts the rest by PhotonView viewID, renames each to online_player_ plus its
 * new index and snaps it to the matching PlayerPos anchor. The same pass disables Player
 * components already initialized and initializes the local one. Other scripts spawn or register
 * characters through the Initialize methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ORCharaManager : MonoBehaviour {

	private OMTransformController omTransformController;

	private static Vector3 playerScale = new Vector3(3f,3f,3f);

	public GameObject[] PlayerPos;

	public int MyPositionNum = 0;

	static CyclicTimer.OnCyclicComing abr;

	// Use this for initialization
	void Start () {
		omTransformController = new OMTransformController (PlayerPos);

		// The callback re-sends the local player's parameters as an initialize RPC to the other
		// clients whenever CyclicTimer fires it and a local player exists.
		CyclicTimer.setCyclicTimer (-1, new CyclicTimer.OnCyclicComing ((float t) => {
			if(Player.myPlayer != null){
				Player.myPlayer.photonView.RPC("initialize", PhotonTargets.Others, PlayerParameters.myParam().toString());
			}
		}), 1);

	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < 4;i++){
			GameObject p = GameObject.Find("online_player_"+i);
			if(p != null){
				omTransformController.Add(p);
			}
		}
		omTransformController.RefreshAndRemoveNullObjs();
		omTransformController.Resize();
		omTransformController.StopPlayer (true);
		// This is refreshed every frame from the sorted order, so it changes when a player with a
		// lower viewID joins or leaves.
		MyPositionNum = omTransformController.MyNumber ();
	}

	#region 他のスクリプトから呼び出される関数

	public GameObject InitializeMyInstance(string myPrehabName,int posNo){
		// posNo must index PlayerPos; the spawn takes that anchor's position and rotation.
		Vector3 newPlayerPos = PlayerPos[posNo].GetComponent<Transform>().position;
		Quaternion newPlayerRot = PlayerPos[posNo].GetComponent<Transform>().rotation;
		GameObject newPlayer = PhotonNetwork.Instantiate(myPrehabName, newPlayerPos, newPlayerRot, 0);
		newPlayer.transform.localScale = playerScale;
		// Registration with the controller is deferred by 0.1 s through SimpleTimer.
		SimpleTimer.setTimer (0.1f, delegate {
			omTransformController.Add(newPlayer);	
		});
		BoxCollider col = newPlayer.AddComponent<BoxCollider>();
		col.center = new Vector3 (0, 0.94f, 0);
		col.size = new Vector3 (0.74f, 0.8f, 1.12f);
		return newPlayer;
	}

	public GameObject InitializeOtherInstance(GameObject g){
		g.transform.localScale = playerScale;
		omTransformController.Add (g);

		Debug.Log ("Chara " + g.GetInstanceID () + " has been initialized.");

		BoxCollider col = g.AddComponent<BoxCollider>();
		col.center = new Vector3 (0, 0.94f, 0);
		col.size = new Vector3 (0.74f, 0.8f, 1.12f);
		return g;
	}

	public OMTransformController getTransformController(){
		return omTransformController;
	}

	public int GetMyNumber(){
		if(omTransformController == null){
			return 0;
		}
		return omTransformController.MyNumber();
	}
	#endregion

	public class OMTransformController{
		private System.Collections.ArrayList players;
		private GameObject[] playerPos;
		private bool[] playerExistences;

		public OMTransformController(GameObject[] playerpos){
			players = new System.Collections.ArrayList ();
			playerPos = playerpos;
			playerExistences = new bool[4];
		}

		public void Resize(){
		}

		public void StopPlayer(bool doInitialize){
			foreach (GameObject p in players) {
					// A Player that is already initialized is switched off each frame; the local
					// one, if not yet initialized, gets its own parameters instead.
					if (p.GetComponent<Player>().initialized) {
								((Player)p.GetComponent<Player>()).enabled = false;
					}else if (p.GetComponent<Player>().isMe) {
						// myPlayer will be initialized here
						p.GetComponent<Player>().initialize(PlayerParameters.myParam());
						Debug.Log("My chara is initialized:D");
					}

				}
		}

		public int MyNumber(){
			int my = 0;
			// Returns the index of the last isMe player in the current order, or 0 when none is
			// found, which is also the first index.
			for(int i=0; i<players.Count;i++){
				GameObject g = (GameObject)players[i];
				if(g != null && g.GetComponent<Player>() != null && g.GetComponent<Player>().isMe){
					my = i;
				}
			}
			return my;
		}

		public void Add(GameObject player){
			if (!players.Contains (player)) {
						players.Add (player);
			}
		}

		public void RefreshAndRemoveNullObjs(){
			removeNullObjs();
			sortPlayers();
			refreshTransform();
		}

		private void sortPlayers(){
			System.Collections.IComparer comparer = new GameObjectComparer();
			players.Sort(comparer);
		}

		public System.Collections.ArrayList SortedPlayers(){
			removeNullObjs ();
			sortPlayers ();
			return players;
		}

		public int Count(){
			return players.Count;
		}

		private void refreshTransform(){
			for (int i = 0; i < players.Count; i++) {
				GameObject p = (GameObject)players[i];
				if(p != null){
					p.name = "online_player_" + i;
					// Index i must stay below playerPos.Length, since character i always takes
					// anchor i.
					p.transform.position = playerPos [i].GetComponent<Transform> ().position;
					p.transform.rotation = playerPos [i].GetComponent<Transform> ().rotation;
				}
			}
		}

		private void removeNullObjs(){
			for (int i = players.Count - 1; i >= 0; i--) if ((GameObject)players[i] == null) players.RemoveAt (i);
		}

		public class GameObjectComparer : IComparer{
			public GameObjectComparer (){}
			#region IComparable メンバ

			public int Compare(object a,object b)
			{
				GameObject gameObjectA = (GameObject)a;
				GameObject gameObjectB = (GameObject)b;
				try{
					// Sorts ascending by viewID, so 1001 comes before 2001; if either object lacks
					// a PhotonView, the exception is caught and 1 is returned.
					return gameObjectA.GetComponent<PhotonView>().viewID - gameObjectB.GetComponent<PhotonView>().viewID;
				}catch{
					return 1;
				}
			}

			#endregion
		}
	}

}
