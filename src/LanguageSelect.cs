/*
 * Lets the player pick the UI language from a popup list. The position of the chosen name in the
 * languages array becomes LanguageManager.nowLanguage, and the prompt label is redrawn in that
 * language. On first run the default language is loaded first. done records that a choice was made
 * and opens Home.
 */
using UnityEngine;

public class LanguageSelect : MonoBehaviour {
	private UIPopupList pop;
	
	/// <summary>
	/// The position in this array is the value stored in nowLanguage, so the order decides which
	/// language each entry selects.
	/// </summary>
	private string[] languages = new string[]{ "日本語","English","한국어","中文","Español"};


	
	// Use this for initialization
	void Start () {
		if (!FlagManager.getFlag(FlagManager.FLAG_LANGUAGE_SELECTED)) {
			// 言語フラグが初期状態であれば
			LanguageManager.loadDefaultLanguage();
		}
		
		pop = GameObject.Find("poplist").GetComponent<UIPopupList>();
		// Expects nowLanguage to be between 0 and 4, matching one of the five names.
		pop.value = languages[LanguageManager.nowLanguage];

		EventDelegate.Add(pop.onChange, onChangeLang);
		reflesh();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void onChangeLang(){
		Debug.Log("Language search");
		for(int i = 0 ;i < languages.Length;i++){
			// If no name matches the popup value, nowLanguage keeps its old value.
			if(languages[i].Equals(pop.value)){
				Debug.Log("Language found :" + languages[i]);
				LanguageManager.nowLanguage = i;
				break;
			}
		}

		reflesh();
	}



	void reflesh(){
	Debug.Log("Language is :" + LanguageManager.LANG_NAMES[LanguageManager.nowLanguage] );
	GameObject.Find("choose").GetComponent<UILabel>().text = LanguageManager.getString(207);
	}


	public void done(){
		FlagManager.setFlag(FlagManager.FLAG_LANGUAGE_SELECTED, true);
		Application.LoadLevel("Home");
	}
}
