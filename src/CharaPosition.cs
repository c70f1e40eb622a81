/*
 * Places the character anchor at startup, either at the saved report position or at a ring point
 * picked from a compass direction. It also teleports the whole scene. JumpTo fades to black,
 * clears the background and map children, then rebuilds the map. It then snaps the camera, horse
 * and player to the ground and fades back in.
 */
using System;
using UnityEngine;

public class CharaPosition : MonoBehaviour {
	public static PositionType type = PositionType.None;
	public float degree;

	/// <summary>
	/// The enum value times 90 gives the ring angle in degrees, so North = 1 gives 90.
	/// </summary>
	public enum PositionType { East = 0, North = 1, West = 2, South = 3, None = 4 }

	public static Transform transform { get { return GameObject.Find("pos_Chara").transform; }}
	public static CharaPosition instance { get { return transform.GetComponent<CharaPosition>(); }}
	
	public float distance = 100f;
	
	public bool Debug_Position_Reset_Btn;
	public bool Debug_Jump_To_Here_Btn;
	
	public static void JumpTo(Vector3 position, Action callback = null){
		BlackLoading.Show(1f);
		SimpleTimer.setTimer(1f, () => {
			if (Player.myPlayer.isGrabbed){
				Player.myPlayer.onPlayerUnGrabbed();
			}
			BackGroundManager.instance.SetImmediately();
			//すべて親がMapManagerのものをすべて削除
			transform.position = position;
			Camera.main.transform.position = position;
			MapManager.manager.gameObject.Children().ForEach(g => Destroy(g));
			
			//再生成
			MapManager.manager.Make(() => {
				var ground = MapManager.manager.GetMeshPosition(transform.position);
				
				//プレイヤーもマップも両方用意できた
				Camera.main.transform.position = transform.position;
				CloudScript.instance.Init();
				Camera.main.transform.position = ground;
				if(HorseScript.myHorse != null){
					HorseScript.myHorse.transform.position = ground;
				}
				if(Player.myPlayer != null){
					Player.myPlayer.transform.position = ground;
				}
				
				//ひと段落するまでのわりと適当な時間を作る(Fadeの重いCameraが向かう場所がここだと優先されるので)
				SimpleTimer.setTimer(2f, () => {
					BlackLoading.Dismiss(1f);
					if(callback != null) callback();
				});
			});
		});
	}

	// Use this for initialization
	void Awake () {
		if(type != PositionType.None){
			degree = (int)type * 90;
			distance = 100f;
		}
		
		Debug_Position_Reset_Btn = false;
		// The debug flag was cleared just above, so a reset here only happens when loading the
		// report fails.
		bool reset = ! OutdoorReport.Load() || Debug_Position_Reset_Btn;
		if (reset) {	
			//リセット枠
			transform.position = GetResetPosition() + new Vector3(UnityEngine.Random.value * 1000f - 500f, 0f, UnityEngine.Random.value*1000f - 500f).normalized * UnityEngine.Random.value * 5f;
			OutdoorReport.Report.horsePosition = transform.position;
		} else {	
			//レポート枠
			transform.position = OutdoorReport.Report.position;
		}
		
		Debug_Position_Reset_Btn = false;
	}


	
	void Start () {

	}
	
	/// <summary>
	/// The point lies 10000 plus distance from (3000,0,3000) at the given angle; degree 90 with
	/// distance 100 gives (3000,0,13100).
	/// </summary>
	Vector3 GetResetPosition(){
		return new Vector3(3000f, 0f, 3000f)
			+ new Vector3(Mathf.Cos(2f * Mathf.PI * degree / 360f), 0f, Mathf.Sin(2f * Mathf.PI * degree / 360f)) 
				* (distance + 10000f);
	}

	// Update is called once per frame
	void Update () {
		if( Debug_Jump_To_Here_Btn || Debug_Position_Reset_Btn ){
			if(Debug_Position_Reset_Btn){ transform.position = GetResetPosition(); }

			Debug_Position_Reset_Btn = false;
			Debug_Jump_To_Here_Btn = false;

			JumpTo(transform.position);
		}
	}
}
