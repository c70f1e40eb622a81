/*
 * Streams map panels from a server around the camera and keeps only the meshes near it. Make turns
 * the camera position into a panel index, fetches the panels around it, places them in a 4×4 grid
 * and hands that grid to CreatePolygon, and only after that sets initilized so Update starts
 * working. When the camera crosses into a new panel index, Update destroys meshes that fell out of
 * range and requests a fresh block, which _AddMap parses over several frames. Rendered meshes are
 * found by GameObject names of the form indexX_indexY.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GAuth;
using static GAuth.Client;
using LitJson;

public class MapManager : MonoBehaviour {
	private const string SERVER = "http://world.dev.mapserver.example";
	private const int PANEL_NUM = 3;

	public const float PANEL_SIZE = 4000f;
	public static Vector2 MAP_SIZE = new Vector2(80,80);
	public GameObject playerPrehab;

	public static List<GameObject> alreadyRenderedMesh;

	public static MapManager manager;
	private GameObject camera;
	private int indexX;
	private int indexY;
	private bool initilized;

	public Panel PlayerPanel;

	void Awake(){
		manager = this;
	}

	private Vector3 meshOrigin;
	public void Make(System.Action OnFinished){
		initilized = false;
		alreadyRenderedMesh = new List<GameObject> ();
		camera = Camera.main.gameObject;
		Vector2 index = GetIndexFrom(camera.transform.position);
		Debug.Log("[MapManager] "+camera.transform.position+" -> "+index);
		// indexX takes the z-based component and indexY the x-based one; Update and GetMeshFrom
		// use the same swapped order.
		indexX = Mathf.RoundToInt(index.y);
		indexY = Mathf.RoundToInt(index.x);
		int getX = this.indexX ;
		int getY = this.indexY;
		// The grid spans from one index below the centre to two above, so these bounds keep all
		// four rows and columns inside indexes 0 to 79.
		if(getX>77 || getY >77 ||getX<1 || getY <1){
			GameObject obj = SimpleDialog.showDialog(SimpleDialog.DialogType.Inform,LanguageManager.getString(349),()=>{
				// Outside that area the player is sent to the outdoor scene, at a point 100000
				// units from (3000, 3000) in the direction of the camera.
				Vector2 origin = new Vector2 (3000f, 3000f);
				Vector2 vector = (Camera.main.transform.position.ToVector2 () - origin).normalized;
				OutdoorReport.EndReporting();
				OutdoorReport.SetPosition ((vector * 100000f + origin).ToVector3 ());
				Application.LoadLevel("Outdoor");
			},null);
			ScreenUtil.autoAdjustUIWidgetDepth(obj, 1100);
			return;
		}
		Debug.Log("[MapManager]Get Initial Map Data ("+this.indexX+","+this.indexY+")");
		SimpleHttp.Get (SERVER + "/getAround?x="+getX+"&y="+getY+"&size="+PANEL_NUM,null,(string json)=>{
			Debug.Log("[MapManager] initial map data fetched :"+json);
			JsonData datas = JsonMapper.ToObject(json);
			ListX<Panel> temp = new ListX<Panel>();
			// Elements are read until indexing past the end throws; ArgumentOutOfRangeException is
			// the normal end and is not logged, while any other failure is logged and also stops
			// reading.
			for(int i=0;;i++){
				try{
					JsonData el = datas[i];
					temp.Add(MakePanel(el));
				}catch(System.Exception e){
					if(!(e is System.ArgumentOutOfRangeException))
						Debug.LogError(e.ToString());
					break;
				}
			}
			Panel[] panels = temp.ToArray();
			Debug.Log("length : "+panels.Length);
			Panel[][] arr = new Panel[PANEL_NUM+1][];
			for(int i=0;i<PANEL_NUM+1;i++){
				arr[i] = new Panel[PANEL_NUM+1];
			}

			// Places at most 16 panels; if the server sent fewer, the remaining slots stay empty.
			for(int i=0;i<(PANEL_NUM+1)*(PANEL_NUM+1) && i<panels.Length;i++){
				try{
					// The offset places a panel around the centre: with getX = 40, a panel whose
					// indexX is 39 goes to row 0 and one with 42 to row 3; a panel farther away
					// falls outside the array and is only logged.
					arr[panels[i].indexX-getX+1][panels[i].indexY-getY+1] = panels[i];
				}catch{
					Debug.LogWarning("[MapManager] ("+(panels[i].indexX-getX+1)+","+(panels[i].indexY-getY+1)+") is out of range");
				}
			}

			meshOrigin = Vector3.zero;
			// The initial build passes true, while later additions from _AddMap pass false.
			CreatePolygon.OnFinished = OnFinished;
			CreatePolygon.self.MakePolygon (arr,true);

			initilized = true;
		}, (HTTPError e)=> {
			Debug.LogError("[MapManager:fetchMapFailed] error:"+e);

			// The Street scene is loaded from the dialog's callback.
			SimpleDialog.showDialog(SimpleDialog.DialogType.Inform,LanguageManager.getString(348),()=>{ 
				Application.LoadLevel("Street");
			},null);
		});
	}

	/// <summary>
	/// 新規メッシュを追加する処理
	/// </summary>
	void Update(){
		if(!initilized)
			return;

		// PlayerPanel follows the player each frame and keeps its last value while the player is
		// over no rendered mesh.
		if (Player.myPlayer != null) {
			MapMesh playerMesh = GetMeshFrom(Player.myPlayer.transform.position);
			if (playerMesh != null)
				PlayerPanel= playerMesh.panel;
		}

		Vector2 index = GetIndexFrom(camera.transform.position);
		if(Mathf.RoundToInt(index.y)!=indexX || Mathf.RoundToInt(index.x)!=indexY){
			indexX = Mathf.RoundToInt(index.y);
			indexY = Mathf.RoundToInt(index.x);
			//だめなメッシュを削除
			alreadyRenderedMesh = alreadyRenderedMesh.FindAll(go=>{
				Vector3 pos = go.transform.position;
				string[] splits = go.name.Split("_".ToCharArray());
				int x = int.Parse(splits[0]);
				int y = int.Parse(splits[1]);
				bool flag = indexX-1<=x && x<=indexX+1 && indexY-1<=y && y<=indexY+1;
				if(!flag){
					PropManager.props.RemoveAll(p=>p.name == go.name);
					GameObject.Destroy(go);
				}

				return flag;
			});

			Debug.Log("[MapManager]Get Additional Map Data ("+this.indexX+","+this.indexY+")");
			int getX = this.indexX ;
			int getY = this.indexY;
			// This request goes through SimpleConnecter, which only logs failures, so a failed
			// fetch adds nothing until the camera changes panel again.
			SimpleConnecter.Send (SERVER + "/getAround?x="+getX+"&y="+getY+"&size="+PANEL_NUM,null,(string json)=>{
				Debug.Log("[MapManager] additional map data fetched :"+json);
				// getX and getY were captured when the request was made, so the grid is placed
				// around the index that was asked for even if the camera has moved since.
				StartCoroutine(_AddMap(json,getX,getY));
			});
		}

	}

	/// <summary>
	/// Parses like Make, but yields between steps so a large reply is spread over several frames.
	/// </summary>
	private IEnumerator _AddMap (string json,int getX,int getY){
		JsonData datas = JsonMapper.ToObject(json);

		yield return null;

		ListX<Panel> temp = new ListX<Panel>();
		for(int i=0;;i++){
			try{
				JsonData el = datas[i];
				temp.Add(MakePanel(el));
			}catch{
				break;
			}
			yield return null;
		}
		Panel[] panels = temp.ToArray();

		yield return null;

		Panel[][] arr = new Panel[PANEL_NUM+1][];
		for(int i=0;i<PANEL_NUM+1;i++){
			arr[i] = new Panel[PANEL_NUM+1];
		}

		// A partial reply is dropped; only a full block of 16 panels is built.
		if(panels.Length == (PANEL_NUM+1)*(PANEL_NUM+1)){
			for(int i=0;i<(PANEL_NUM+1)*(PANEL_NUM+1);i++){
				try{
					arr[panels[i].indexX-getX+1][panels[i].indexY-getY+1] = panels[i];
				}catch{
					try{
						Debug.LogWarning("[MapManager] ("+(panels[i].indexX-getX+1)+","+(panels[i].indexY-getY+1)+") is out of range..");
					}catch{
						Debug.LogWarning("[MapManager] panel["+i+"] is out of range..");
					}
				}
			}

			CreatePolygon.self.MakePolygon(arr,false);
		}
	}

	public Vector3 GetMeshPosition(Vector3 pos){
		MapMesh mesh = GetMeshFrom (pos);
		if (mesh == null)
			return new Vector3 (float.NaN, float.NaN);
		return CreatePolygon.GetMeshPosition (mesh.panel, pos);
	}

	public MapMesh GetMeshFrom(Vector3 pos){
		Vector2 index = GetIndexFrom(pos);
		Vector3 i3 = index;
		// The name is written y before x so that, with the swapped index, it reads indexX_indexY
		// like the names parsed in Update.
		GameObject mesh = alreadyRenderedMesh.Find(a=>a.name==i3.y+"_"+i3.x);
		if(mesh==null){
			Debug.LogWarning("[MapManager] Index of "+i3+" is Not Found.");
			return null;
		}

		return mesh.GetComponent<MapMesh>();
	}

	private Vector2 GetIndexFrom(Vector3 pos){
		// Shifting by half the map puts the world origin at index 40: x = 6000 gives 6000/4000 +
		// 40 = 41.5, which the min of ceil and floor rounds down to 41; x = -2000 gives 39.5,
		// rounded down to 39.
		float x = pos.x/PANEL_SIZE + MAP_SIZE.x/2;
		float y = pos.z/PANEL_SIZE + MAP_SIZE.y/2;
		return new Vector2 (Mathf.Min(Mathf.Ceil(x),Mathf.Floor(x)),Mathf.Min(Mathf.Ceil(y),Mathf.Floor(y)));
	}

	private Panel MakePanel(JsonData panelData){
		Panel panel = new Panel ();
		panel.x = (int)panelData ["x"];
		panel.y = (int)panelData ["y"];
		panel.height = (int)panelData ["height"];
		
		panel.indexX = (int)panelData ["indexX"];
		panel.indexY = (int)panelData ["indexY"];

		// GetVectorArray and GetVector3 put the JSON x and y into world x and z with height 0.
		panel.riverStart = GetVectorArray (panelData ["riverStart"]);
		panel.riverEnd = GetVectorArray (panelData ["riverEnd"]);
		panel.riverDepthStart = GetFloatArray (panelData ["riverDepthStart"]);
		panel.riverDepthEnd = GetFloatArray (panelData ["riverDepthEnd"]);
		panel.riverWidthStart = GetFloatArray (panelData ["riverWidthStart"]);
		panel.riverWidthEnd = GetFloatArray (panelData ["riverWidthEnd"]);
		panel.riverBridge = GetFloatArray (panelData ["riverBridge"]);

		panel.pathWidth = (float)(double)panelData ["pathWidth"];
		panel.pathId = GetIntArray (panelData ["pathId"]);
		panel.pathStart = GetVectorArray (panelData ["pathStart"]);
		panel.pathEnd = GetVectorArray (panelData ["pathEnd"]);
		
		panel.sepalatorStart = GetVector3 (panelData ["sepalatorStart"]);
		panel.sepalatorEnd = GetVector3 (panelData ["sepalatorEnd"]);
		
		panel.mainMaterialName = (string)panelData ["mainMaterialName"];
		panel.otherMaterialName = (string)panelData ["otherMaterialName"];

		panel.RegionId = (int)panelData ["RegionId"];
		panel.SubRegionId = (int)panelData ["SubRegionId"];
		panel.RegionCenter = GetVector3 (panelData ["RegionCenter"]);
		panel.SubRegionCenter = GetVector3 (panelData ["SubRegionCenter"]);

		panel.randomSeed = (float)(double)panelData ["randomSeed"];
		panel.levelBand = (int)panelData ["levelBand"];
		
		panel.propModel = new ListX<PropManager.PropModel> ();
		JsonData props = panelData ["props"];
		// Each prop value holds entries separated by '/'; each entry is split by
		// ListX.listWithSplit into a position from its first two items and an integer from its
		// third, while an empty value adds no props.
		foreach(string key in props.Keys){
			string propName = "Outdoor/"+key;
			if((string)props[key]==string.Empty){
				continue;
			}
			string[] vals = ((string)props[key]).Split("/".ToCharArray());
			foreach(string val in vals){
				ListX<string> int4 = ListX<string>.listWithSplit(val);
				panel.propModel.Add(
					new PropManager.PropModel(
						propName,
						new Vector2(float.Parse(int4[0]),float.Parse(int4[1])),
						int.Parse(int4[2])
					)
				);
			}
		}
		
		return panel;
	}


	/// <summary>
	/// Reads elements until the indexer throws past the end; each is read as a double and narrowed
	/// to float.
	/// </summary>
	private float[] GetFloatArray(JsonData data){
		ListX<float> res = new ListX<float> ();
		for (int i = 0;; i++) {
			JsonData el;
			try{
				el = data[i];
			}catch{
				break;
			}
			res.Add((float)(double)el);
		}
		return res.ToArray ();
	}
	
	private int[] GetIntArray(JsonData data){
		ListX<int> res = new ListX<int> ();
		for (int i = 0;; i++) {
			JsonData el;
			try{
				el = data[i];
			}catch{
				break;
			}
			res.Add((int)el);
		}
		return res.ToArray ();
	}
	
	private Vector3 GetVector3(JsonData data){
		return new Vector3 ((float)(double)data["x"], 0, (float)(double)data["y"]);
	}
	
	private Vector3[] GetVectorArray(JsonData data){
		ListX<Vector3> res = new ListX<Vector3> ();
		for (int i = 0;;i++) {
			JsonData el;
			try{
				el = data[i];
			}catch{
				break;
			}
			res.Add(GetVector3(el));
		}
		return res.ToArray ();
	}
}
