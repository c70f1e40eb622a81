using UnityEngine;
using System;

public class BackGroundManager : MonoBehaviour {

	private ListX<Dammy> dammies;
	public static BackGroundManager instance;

	public bool fogEnabled;

	private float FADE_OUT_START_DISTANCE = 500f;
	private float FADE_OUT_END_DISTANCE = 700f;
	private float DESTROY_DISTANCE = 800f;

	public Material material_1;
	public Material material_2;
	
	public Color DayLightColor;
	public Color DayLightAmbient;
	public Color DayLightFog;
	public Color DayLightSepalateColor;
	
	public Color TwiLightColor;
	public Color TwiLightAmbient;
	public Color TwiLightFog;
	public Color TwiLightSepalateColor;
	
	public Color MoonLightColor;
	public Color MoonLightAmbient;
	public Color MoonLightFog;
	public Color MoonLightSepalateColor;
	
	private bool initialized;
	public bool RefleshBtn;

	void Start () {
		dammies = new ListX<Dammy>();
		instance = this;
		
		initialized = false;
		
		fogEnabled = true;
		
		setupSky();
		
	}
	
	private void setupSky(){
		int currentHour = DateTime.Now.Hour;
		
		if(currentHour > 15 && currentHour < 20){
			//じゃあ夕暮れですね。
			RenderSettings.ambientLight = TwiLightAmbient;
			GameObject.Find("Directional light").GetComponent<Light>().color = TwiLightColor;
			Camera.main.GetComponent<Skybox>().material = (Material)Resources.Load("Outdoor/Sky/TwilightSky");
			RenderSettings.fogColor = TwiLightFog;
			MaterialManager.FaderColor = TwiLightSepalateColor;
		}else if(currentHour >= 6 && currentHour <= 15){
			//お昼過ぎましたね
			RenderSettings.ambientLight = DayLightAmbient;
			GameObject.Find("Directional light").GetComponent<Light>().color = DayLightColor;
			Camera.main.GetComponent<Skybox>().material = (Material)Resources.Load("Outdoor/Sky/DaySky");
			RenderSettings.fogColor = DayLightFog;
			MaterialManager.FaderColor = DayLightSepalateColor;
			
		}else{
			//夜がやってきましたよ
			RenderSettings.ambientLight = MoonLightAmbient;
			GameObject.Find("Directional light").GetComponent<Light>().color = MoonLightColor;
			Camera.main.GetComponent<Skybox>().material = (Material)Resources.Load("Outdoor/Sky/NightSky");
			RenderSettings.fogColor = MoonLightFog;
			MaterialManager.FaderColor = MoonLightSepalateColor;
		}
	}

	void Update () {

		if (! initialized){
			return;
		}
		if (Player.myPlayer == null){ 
			return;
		}
		
		if(RefleshBtn){
			RefleshBtn = false;
			setupSky();
		}
		
		bool inForest = PlayerSound.instance.GroundType == "forest" || MapManager.manager.GetMeshFrom(Player.myPlayer.transform.position).panel.mainMaterialName == "forest";

		dammies.RemoveAll( d => {
			GameObject g = d.gameObject;
			float dis = d.Distance;

			if (dis > DESTROY_DISTANCE) {
				Destroy(g);

				if (d.next != null){ d.next.prev = null; }
				if (d.prev != null){ d.prev.next = null; }


				return true;
				
			} else if((dis > FADE_OUT_START_DISTANCE)){
				
				if ( d.prev == null){
					if(d.next == null && inForest){
						d.next = Add(d);
					}
					dis = Mathf.Min(dis, FADE_OUT_END_DISTANCE);
					float value = 1f - ((dis - FADE_OUT_START_DISTANCE) / (FADE_OUT_END_DISTANCE - FADE_OUT_START_DISTANCE));
					g.renderer.material.color = new Color(1f,1f,1f, value);
					if (d.next != null){ d.next.gameObject.renderer.material.color = new Color(1f,1f,1f, 1f-value); }
				}
			}
			return false;
		});
		if(inForest && dammies.Count == 0){ Add(); }
	}
	
	public void SetImmediately () {
		dammies.RemoveAll( d => {
			if (d.gameObject != null) { Destroy(d.gameObject); }
			return true;
		});
	}
	public void Show(){
		if (! initialized){
			initialized = true;
			CyclicTimer.WhileAsync(() => {
				bool forest = PlayerSound.instance.GroundType == "forest" || MapManager.manager.GetMeshFrom(Player.myPlayer.transform.position).panel.mainMaterialName == "forest";
				#if UNITY_EDITOR || UNITY_STANDALONE_WIN || UNITY_STANDALONE_OSX
					#pragma warning disable 0162
					//本番ではfogを出す
					RenderSettings.fog = true && fogEnabled;
					if(forest){
						RenderSettings.fogDensity = 0.0005f;
					}else{
					RenderSettings.fogDensity = 0.0002f;
					}
				#else
					RenderSettings.fog = false;
				#endif
				#pragma warning restore 0162
				return true;
			}, 5f);
		}
	}
	
	static Vector3 offset = new Vector3(0f, TREE_HEIGHT, -2185f);
	public const float TREE_HEIGHT = 150f;	
	
	private class Dammy {
		public GameObject gameObject;
		public Dammy next;
		public Dammy prev;
		public float Distance { get {
			return (gameObject.transform.position - BackGroundManager.offset - Player.myPlayer.transform.position).magnitude; } }
	}

	private Dammy Add(Dammy parent = null){
		Dammy dammy = new Dammy();

		GameObject o = (GameObject) Instantiate ((Resources.Load("Outdoor/dammy") as GameObject), Player.myPlayer.transform.position + offset, Quaternion.identity);

		if(parent == null){
			o.renderer.material = material_1;
		}else{
			o.renderer.material = (parent.gameObject.renderer.material == material_1) ? material_2 : material_1;
		}

		o.transform.parent = transform;

		dammy.gameObject = o;
		dammy.next = null;
		dammy.prev = parent;
		dammies.Add(dammy);

		return dammy;
	}
}
