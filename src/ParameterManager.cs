/*
 * Debug panel for editing player parameter presets stored in SecurePrefs. Each value's key is
 * built by getParamString from the selected item, preset, level and parameter, so those four
 * fields act as a cursor. getNowParams and Export move that cursor in loops and then restore it.
 * Update writes slider changes to the selected key, and onParameterPushed handles button tags.
 * refleshTarget syncs the slider and highlights, then pushes the summed values of all three items
 * into the player's parameters.
 */
using System;
using System.Collections;
using UnityEngine;

public class ParameterManager : MonoBehaviour {

	public static ParameterManager manager;
	public GameObject paramPrehab;
	int selectedParam,selectedItem,selectedPreset,selectedLevel;
	/// <summary>
	/// Upper bound for each parameter index; slider value × bound gives the stored integer, e.g.
	/// 0.5 on index 3 gives 150.
	/// </summary>
	float[] maxvalue={100,100,100,300,100,100,100,500,100,100,100};
	bool isInitialize,isShown=true;
	float nowValue;
	float[] temp;
	/// <summary>
	/// Remembers the preset and level last chosen for each of the three items, so switching items
	/// restores them.
	/// </summary>
	int[] myPresets=new int[3];
	int[] myLevels=new int[3];
	bool isTextBoxShown=false;
	GameObject contents;
	GameObject textBox;

	// Use this for initialization
	void Start () {
		manager = this;
		// The label and value columns sit 0.16 apart, with rows spaced 0.04 down.
		Vector2 origin=new Vector2(-0.44f, 0.23f);
		Vector2 origin2=new Vector2(-0.28f, 0.23f);
		float val =0.04f;
		for(int i=0;i<PlayerParameters.PLAYER_PARAMS_LENGTH;i++){
			GameObject p_l = (GameObject)Instantiate(paramPrehab);
			p_l.GetComponent<UIAnchor>().relativeOffset=origin-Vector2.up*val*i;
			p_l.transform.parent=this.gameObject.transform;
			p_l.name="p_l_"+i;

			p_l = (GameObject)Instantiate(paramPrehab);
			p_l.GetComponent<UIAnchor>().relativeOffset=origin2-Vector2.up*val*i;
			p_l.transform.parent=this.gameObject.transform;
			p_l.name="p_r_"+i;
		}
		selectedParam = 0;
		selectedItem = 0;
		selectedLevel=0;
		selectedPreset=0;
		contents=GameObject.Find("CONTENTS");
		textBox=GameObject.Find("TEXTBOX");
		textBox.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		// While the panel is hidden or the text box is open, the slider is not polled.
		if(!isShown||isTextBoxShown){
			return;
		}
		// The first reflesh is deferred to the first visible frame.
		if(!isInitialize){
			isInitialize=true;
			reflesh();
		}
		if(nowValue!=GameObject.Find("DEBUG_BAR").GetComponent<UISlider>().value){
			nowValue=GameObject.Find("DEBUG_BAR").GetComponent<UISlider>().value;
			float[] param=Player.myPlayer.param.toArray();
			// The scaled value is truncated to an int before storing; 0.37 on a bound of 300
			// stores 111.
			param[selectedParam] = (int)(GameObject.Find("DEBUG_BAR").GetComponent<UISlider>().value*maxvalue[selectedParam]);
			SecurePrefs.SetInt(getParamString(),(int)param[selectedParam]);
			refleshTarget();
		}
	}

	public void onParameterPushed(string tag){
		if(tag.StartsWith("exit")){
			// Each exit press refills gas and sets hp back to life.
			FuelManager.gasLeft=Player.myPlayer.param.gasCapacity;
			Player.myPlayer.param.hp=Player.myPlayer.param.life;
			// The exit button cycles through three states: panel, then text box with Export
			// output, then hidden, then panel again.
			if(isShown){
				if(isTextBoxShown){
					isShown=false;
				}else{
					isTextBoxShown=true;
				}
			}else{
				isShown=true;
				isTextBoxShown=false;
			}
			refleshVisiblity();
			return;
		}
		if(tag.StartsWith("p_l_")){
			// "p_l_4" splits to index 4 in its third part.
			selectedParam=int.Parse(tag.Split("_".ToCharArray())[2]);
		}else{
			if(tag.StartsWith("item_")){
				// The outgoing item's preset and level are saved before the new item's saved
				// values are loaded.
				myPresets[selectedItem]=selectedPreset;
				myLevels[selectedItem]=selectedLevel;
				selectedItem=int.Parse(tag.Split("_".ToCharArray())[1]);
				selectedPreset=myPresets[selectedItem];
				selectedLevel=myLevels[selectedItem];
			}
			if(tag.StartsWith("presets_")){
				selectedPreset=int.Parse(tag.Split("_".ToCharArray())[1]);
			}
			if(tag.StartsWith("lv_")){
				selectedLevel=int.Parse(tag.Split("_".ToCharArray())[1]);
			}
			// Every tag except "p_l_" tags reaches reflesh, including copy, paste, prev and next.
			reflesh();
		}
		if(tag.StartsWith("copy")){
			temp=getNowParams(false);
		}
		if(tag.StartsWith("paste")&&temp!=null){
			// Paste writes all 11 copied values into the current item, preset and level by moving
			// selectedParam, then leaves it at 0.
			for(int i=0;i<11;i++){ // 11 fields
				selectedParam=i;
				SecurePrefs.SetInt(getParamString(),(int)temp[i]);
			}
			selectedParam=0;
		}
		if(tag.StartsWith("prev")){
			// Prev and next step the selected stored value by one, starting from 0 when the key is
			// unset.
			SecurePrefs.SetInt(getParamString(),SecurePrefs.GetInt(getParamString(),0)-1);
		}
		if(tag.StartsWith("next")){
			SecurePrefs.SetInt(getParamString(),SecurePrefs.GetInt(getParamString(),0)+1);
		}
		refleshTarget();
	}
	public void refleshVisiblity(){
		textBox.GetComponent<UIInput>().value=Export();
		contents.SetActive(isShown&&!isTextBoxShown);
		textBox.SetActive(isShown&&isTextBoxShown);

		// While the panel is shown, the player is frozen and anchors are disabled.
		Player.myPlayer.isMe=!isShown;
		Player.myPlayer.isFreeze=isShown;
		FingerManager.isAnchorEnabled=!isShown;
	}
	public void reflesh(){
		ArrayList[] items = new ArrayList[3];
		items[0]=CharacterParams.allData();
		items[1]=VMGParams.allData();
		items[2]=BladeParams.allData();
		ArrayList presets=items[selectedItem];

		// All ten preset labels are cleared first, so a shorter list leaves no stale names.
		for(int i=0;i<10;i++){
			GameObject.Find("presets_"+i).GetComponent<UILabel>().text=string.Empty;
		}
		for(int i=0;i<presets.Count;i++){
			GameObject.Find("presets_"+i).GetComponent<UILabel>().text=((BasicParameter)presets[i]).name;
		}

		refleshTarget();
		refleshVisiblity();
	}
	public void refleshTarget(){
		GameObject.Find("DEBUG_BAR").GetComponent<UISlider>().value=SecurePrefs.GetInt(getParamString(),0)/maxvalue[selectedParam];
		nowValue=GameObject.Find("DEBUG_BAR").GetComponent<UISlider>().value;
		// Every child widget is reset to white, then the four current selections are marked red.
		ScreenUtil.getChildGameObjectRecursive(this.transform,new ScreenUtil.onFindGameObject(restoreWhite));
		Player.findObject(base.transform,"item_"+selectedItem).GetComponent<UIWidget>().color=Color.red;
		Player.findObject(base.transform,"lv_"+selectedLevel).GetComponent<UIWidget>().color=Color.red;
		Player.findObject(base.transform,"presets_"+selectedPreset).GetComponent<UIWidget>().color=Color.red;
		Player.findObject(base.transform,"p_l_"+selectedParam).GetComponent<UIWidget>().color=Color.red;
		myPresets[selectedItem]=selectedPreset;
		myLevels[selectedItem]=selectedLevel;

		// The player receives the sum of all three items at their remembered presets and levels,
		// while the panel shows only the current selection.
		Player.myPlayer.param.Set(getNowParams(true));
		setParams(base.gameObject,getNowParams(false));
	}
	public void restoreWhite(GameObject g){
		if(g.GetComponent<UIWidget>()!=null){
			g.GetComponent<UIWidget>().color=Color.white;
		}
	}
	public string getParamString(){
		string[] items={"キャラ","機動","剣"};
		string[] parameters={"歩行速度","攻撃力","防御力","ライフ","機動速度","旋回自由度","燃費","射程","攻撃範囲","ガス容量","ブレード耐久"};
		// For item 1, preset 2, level 0 and parameter 7, the key is items[1]+"No2(lv:0)
		// "+parameters[7].
		return items[selectedItem]+"No"+selectedPreset+"(lv:"+selectedLevel+") "+parameters[selectedParam];
	}

	public void setTexts(Vector2 origin){
		Vector2 origin2=origin+new Vector2(0.16f,0);
		float val=0.05f;
		for(int i=0;i<PlayerParameters.PLAYER_PARAMS_LENGTH;i++){
			Player.findObject(base.transform,"p_l_"+i).GetComponent<UIAnchor>().relativeOffset=origin-Vector2.up*val*i;
			Player.findObject(base.transform,"p_r_"+i).GetComponent<UIAnchor>().relativeOffset=origin2-Vector2.up*val*i;
		}
	}

	/// <summary>
	/// The selection fields are overwritten as loop variables because getParamString reads them,
	/// and they are restored before returning.
	/// </summary>
	float[] getNowParams(bool isSum){
		int tItem=selectedItem;
		int tParam=selectedParam;
		int tPreset=selectedPreset;
		int tLevel=selectedLevel;


		ParameterFields param=new ParameterFields();
		if(isSum){
			for(int i=0;i<3;i++){
				selectedItem=i;
				selectedPreset=myPresets[i];
				selectedLevel=myLevels[i];
				float[] values=new float[11];
				for(int j=0;j<11;j++){
					selectedParam=j;
					values[j]=SecurePrefs.GetInt(getParamString(),0);
				}
				ParameterFields pf=new ParameterFields();
				pf.Set(values);
				// Each item's values are added into the running total with ParameterFields' +
				// operator.
				param=param+pf;
			}
		}else{
			float[] values=new float[11];
			for(int j=0;j<11;j++){
				selectedParam=j;
				values[j]=SecurePrefs.GetInt(getParamString(),0);
			}
			param.Set(values);
		}
		selectedItem=tItem;
		selectedLevel=tLevel;
		selectedPreset=tPreset;
		selectedParam=tParam;

		return param.toArray();
	}

	/// <summary>
	/// Covers 3 items × 10 presets × 2 levels × 11 parameters. Values end in ",", each level ends
	/// in "&amp;", each preset in "/", and each item in "*"; only levels 0 and 1 are included.
	/// </summary>
	public string Export(){
		int tItem=selectedItem;
		int tLevel=selectedLevel;
		int tPreset=selectedPreset;
		int tParam=selectedParam;

		string ret=string.Empty;

		for(int i=0;i<3;i++){
			for(int k=0;k<10;k++){
				for(int j=0;j<2;j++){
					for(int l=0;l<11;l++){
						selectedItem=i;
						selectedLevel=j;
						selectedPreset=k;
						selectedParam=l;
						ret+=SecurePrefs.GetInt(getParamString(),0)+",";
					}
					ret+="&";
				}
				ret+="/";
			}
			ret+="*";
		}
		selectedItem=tItem;
		selectedParam=tParam;
		selectedPreset=tPreset;
		selectedLevel=tLevel;
		return ret;
	}

	/// <param name="values">param values come from getNowParams(false)</param>
	public static void setParams(GameObject paramContainer,float[] values){
		string[] parameters = {"歩行速度","攻撃力","防御力","ライフ","機動速度","旋回自由度","燃費","射程","攻撃範囲","ガス容量","ブレード耐久"};
		for(int i=0;i<PlayerParameters.PLAYER_PARAMS_LENGTH;i++){
			Player.findObject(paramContainer.transform,"p_l_"+i).GetComponent<UILabel>().text=parameters[i];
			UILabel p_r=Player.findObject(paramContainer.transform,"p_r_"+i).GetComponent<UILabel>();
			// Each row shows the stored value, followed by the player's current value in
			// parentheses.
			string t="" + (int)values[i] +"  ("+Player.myPlayer.param.toArray()[i]+")";
			p_r.color=Color.white;
			p_r.text=t;
		}
	}
	
}
