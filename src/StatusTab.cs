/*
 * Keeps two analyzer parameter sets, one for the sum tab and one for the item tab, on a single
 * static Instance, and shows the selected one. Callers store parameters through
 * SetParamsToAnalyzer, which redraws only when that tab is showing. SwitchTab updates the sprite,
 * the side colours and the StatusAnalyzer. Start must run before any static call, because it sets
 * Instance and allocates the array.
 */
using UnityEngine;

public class StatusTab : MonoBehaviour {
	public const int STATUS_SUM = 0;
	public const int STATUS_ITEM = 1;

	public static StatusTab Instance;
	public AnalyzerInfo[] analyzerInfo;
	int showingStuff;

	public class AnalyzerInfo{
		public GameObject paramContainer;
		public ParameterFields param1;
		public bool needsCompare;
		public ParameterFields param2;
		
		public AnalyzerInfo(GameObject paramContainer, ParameterFields param1 = null, bool needsCompare = true, ParameterFields param2 = null){
			this.paramContainer = paramContainer;
			this.param1 = param1;
			this.needsCompare = needsCompare;
			this.param2 = param2;
		}
	}
	
	/// <summary>
	/// The new info replaces any earlier entry for that tab.
	/// </summary>
	public static void SetParamsToAnalyzer(int statusForWhat, GameObject paramContainer, ParameterFields param1 = null, bool needsCompare = true, ParameterFields param2 = null){
		if(statusForWhat == STATUS_SUM){
			Instance.analyzerInfo[STATUS_SUM] = new AnalyzerInfo(paramContainer, param1, needsCompare, param2);
		}else if(statusForWhat == STATUS_ITEM){
			Instance.analyzerInfo[STATUS_ITEM] = new AnalyzerInfo(paramContainer, param1, needsCompare, param2);
		}
		if(Instance.showingStuff == statusForWhat){
			SwitchTab(Instance.showingStuff);
		}
	}
	
	public static void SetAnalyzerEmpty(int statusFowWhat, GameObject paramContainer){
		SetParamsToAnalyzer(statusFowWhat, null, null, false, null);
	}
	
	public static void SwitchTab(int statusForWhat){
		if(statusForWhat == STATUS_SUM){
			Instance.showingStuff = STATUS_SUM;
			setSprite("fill_left");
			// The selected side turns black and the other side turns white.
			setColor(Instance.transform.Find("left"),Color.black);
			setColor(Instance.transform.Find("right"),Color.white);
			AnalyzerInfo a = Instance.analyzerInfo[STATUS_SUM];
			SetStatusAnalyzer(a);
		}else if( statusForWhat == STATUS_ITEM){
			Instance.showingStuff = STATUS_ITEM;
			setSprite("fill_right");
			setColor(Instance.transform.Find("left"),Color.white);
			setColor(Instance.transform.Find("right"),Color.black);
			SetStatusAnalyzer(Instance.analyzerInfo[STATUS_ITEM]);
		}
	}
	
	/// <summary>
	/// Any exception, including a null entry for a tab that was never set, falls back to emptying
	/// the StatusAnalyzer object found by name.
	/// </summary>
	public static void SetStatusAnalyzer(AnalyzerInfo a){
		try{
			StatusAnalyzer.setParams(a.paramContainer, a.param1, a.needsCompare, a.param2);
		}catch{
			StatusAnalyzer.setEmpty(GameObject.Find("StatusAnalyzer"));
		}
	}
	
	/// <summary>
	/// Requires both a UIWidget and a UIButton on the target; the button's default colour is set to
	/// the same value.
	/// </summary>
	public static void setColor(Transform t, Color color){
		GameObject go = t.gameObject;
		go.GetComponent<UIWidget>().color = color;
		go.GetComponent<UIButton>().defaultColor = color;
	}
	
	public static void setSprite(string spriteName){
		Instance.gameObject.GetComponent<UISprite>().spriteName = spriteName;
	}
	
	public void OnClickLeft(){
		SwitchTab(STATUS_SUM);
	}
	
	public void OnClickRight(){
		SwitchTab(STATUS_ITEM);
	}
	
	/// <summary>
	/// Both tab entries stay null until SetParamsToAnalyzer fills them.
	/// </summary>
	void Start(){
		Instance = this;
		analyzerInfo = new AnalyzerInfo[2];
		showingStuff = STATUS_SUM;
	}
	
	void Update () {
	}
}
