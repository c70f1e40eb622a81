/*
 * Keeps a two-value graphics quality in secure prefs under QualitySetting, defaulting to High, and
 * mirrors it in the popup under selects/1 by matching two localized strings. ApplySetting goes
 * through the children of the object named waters and enables the one with a Water component for
 * High, or the other one for Low.
 */
using UnityEngine;

public class OISetting : MonoBehaviour {

	public enum QualityMode {
		High, Low
	}

	public static QualityMode Quality {
		get { return (QualityMode)SecurePrefs.GetInt("QualitySetting", (int)QualityMode.High); }
		set { SecurePrefs.SetInt("QualitySetting", (int)value); }
	}

	// Use this for initialization
	void Start () {
		transform.FindChild("selects").FindChild("1").GetComponent<UIPopupList>().items = new ListX<string>(new[] {LanguageManager.getString(312), LanguageManager.getString(313)});
		if (Quality == QualityMode.High)
			transform.FindChild("selects").FindChild("1").GetComponent<UIPopupList>().value = LanguageManager.getString(312);
		else
			transform.FindChild("selects").FindChild("1").GetComponent<UIPopupList>().value = LanguageManager.getString(313);
	}
	
	// Update is called once per frame
	void Update () {
				
	}

	public void OnChange() {
		// The popup holds displayed text, so any value other than string 312 is saved as Low.
		var t = transform.FindChild("selects").FindChild("1").GetComponent<UIPopupList>().value == LanguageManager.getString(312);

		Quality = t ? QualityMode.High : QualityMode.Low;

		ApplySetting();
	}

	public static void ApplySetting() {
		var t = GameObject.Find("waters").transform;
		Transform	high = null,
					low = null;
		// With more than two children, the last one of each kind is the one toggled.
		for (int i = 0; i < t.childCount; i++) {
			var g = t.GetChild(i);
			if (g.GetComponent<Water>() != null)
				high = g;
			else
				low = g;
		}
		
		if (Quality == QualityMode.High) {
			high.gameObject.SetActive(true);
			low.gameObject.SetActive(false);
		}
		else {
			high.gameObject.SetActive(false);
			low.gameObject.SetActive(true);
		}
	}
}
