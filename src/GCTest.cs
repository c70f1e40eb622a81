/*
 * Two seconds after start, reads the json text resource with LitJson, turns each element of its
 * top-level array into a Panel through MakePanel, and logs how many were built. MakePanel copies
 * scalar fields by cast and hands nested arrays to GetFloatArray, GetIntArray and GetVectorArray.
 * Those all use the same scheme: read index 0, 1, 2 and stop at the first index that throws.
 * GetVector3 maps a JSON point's x and y onto the ground plane.
 */
using UnityEngine;
using LitJson;

public class GCTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		SimpleTimer.setTimer(2.0f, delegate{
			var validloadjson = JsonMapper.ToObject((Resources.Load("json") as TextAsset).text);
			ListX<Panel> result = new ListX<Panel>();
			
			int i = 0;
			// The loop has no length check and ends at the first exception, whether from indexing
			// past the last element or from MakePanel failing on an entry, so any later entries
			// are then not read.
			while(true){
				try{
					var data = validloadjson[i];
					result.Add(MakePanel(data));
				}catch{
					break;
				}
				i++;
			}
			Debug.Log("length : "+ result.Count);
		});
	}

	private Panel MakePanel(JsonData panelData){
		Panel data = new Panel();
		
		data.x = (int)panelData["x"];
		data.y = (int)panelData["y"];
		data.height = (int)panelData["height"];
		data.indexX = (int)panelData["indexX"];
		data.indexY = (int)panelData["indexY"];
		
		data.riverStart = GetVectorArray(panelData["riverStart"]);
		data.riverEnd = GetVectorArray(panelData["riverEnd"]);
		data.riverDepthStart = GetFloatArray(panelData["riverDepthStart"]);
		data.riverDepthEnd = GetFloatArray(panelData["riverDepthEnd"]);
		data.riverWidthStart = GetFloatArray(panelData["riverWidthStart"]);
		data.riverWidthEnd = GetFloatArray(panelData["riverWidthEnd"]);
		data.riverBridge = GetFloatArray(panelData["riverBridge"]);
		
		// LitJson keeps JSON reals as double, so they are unboxed as double before narrowing to
		// float.
		data.pathWidth = (float)(double)panelData["pathWidth"];
		data.pathId = GetIntArray(panelData["pathId"]);
		data.pathStart = GetVectorArray(panelData["pathStart"]);
		data.pathEnd = GetVectorArray(panelData["pathEnd"]);
		
		data.sepalatorStart = GetVector3(panelData["sepalatorStart"]);
		data.sepalatorEnd = GetVector3(panelData["sepalatorEnd"]);
		data.mainMaterialName = (string)panelData["mainMaterialName"];
		data.otherMaterialName = (string)panelData["otherMaterialName"];
		data.RegionId = (int)panelData["RegionId"];
		data.SubRegionId = (int)panelData["SubRegionId"];
		data.RegionCenter = GetVector3(panelData["RegionCenter"]);
		data.SubRegionCenter = GetVector3(panelData["SubRegionCenter"]);
		
		data.randomSeed = (float)(double)panelData["randomSeed"];
		data.levelBand = (int)panelData["levelBand"];
		
		data.propModel = new ListX<PropManager.PropModel>();
		//props の取得
		var props = panelData ["props"];
		// props maps a prefab name under Outdoor/ to a string of placements separated by /, each
		// placement being x,y,n; for example "1.5,2,3/4,5,6" yields two PropModels, at (1.5,2)
		// with 3 and at (4,5) with 6, and an empty string adds none.
		foreach (string key in props.Keys) {
			var prefabName = "Outdoor/"+key;
			var propsList = (string)props[key];
			
			if(propsList == string.Empty)continue;
			
			foreach(string temp in propsList.Split(new string[]{"/"},System.StringSplitOptions.None)){
				var param = ListX<string>.listWithSplit(temp,",");
				
				data.propModel.Add(new PropManager.PropModel(prefabName, 
				                                             new Vector2(float.Parse(param[0]),float.Parse(param[1])),
				                                             (int.Parse(param[2]))));
			}
		}
		
		return data;
	}
	
	private float[] GetFloatArray(JsonData data){
		var newList = new ListX<float>();
		int index = 0;
		while(true){
			JsonData d;
			try{
				d = data[index];
			}catch{break;}
			newList.Add((float)(double)d);
			index ++;
		}
		return newList.ToArray();
	}
	
	private int[] GetIntArray(JsonData data){
		var newList = new ListX<int>();
		int index = 0;
		while(true){
			JsonData d;
			try{
				d = data[index];
			}catch{break;}
			newList.Add((int)d);
			index ++;
		}
		return newList.ToArray();
	}
	
	private Vector3 GetVector3(JsonData data){
		// JSON y becomes world z, and world y is always 0.
		return new Vector3((float)(double)data["x"],0,(float)(double)data["y"]);
	}
	
	private Vector3[] GetVectorArray(JsonData data){
		var newList = new ListX<Vector3>();
		int index = 0;
		while(true){
			JsonData d;
			try{
				d = data[index];
			}catch{break;}
			newList.Add(GetVector3(d));
			index ++;
		}
		return newList.ToArray();
	}
	// Update is called once per frame
	void Update () {
	
	}
}
