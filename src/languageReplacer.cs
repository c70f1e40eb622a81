using UnityEngine;
using System.Collections;

public class languageReplacer : MonoBehaviour {

	// Use this for initialization
	void Awake () {

		// Runs once on Awake. Every non-empty UILabel text among the children is used as the
		// Japanese key.
		foreach(GameObject g in gameObject.getChildren(new ArrayList())){
			if(g.GetComponent<UILabel>() != null && g.GetComponent<UILabel>().text != string.Empty)
			{
				g.GetComponent<UILabel>().text = LanguageManager.languageReplace(g.GetComponent<UILabel>().text);
			}
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
