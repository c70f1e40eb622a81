/*
 * Fills in and animates the labels of an item result screen: name, wrapped description, parameter
 * changes, a rarity score with a tiered gradient, and a coin or gold count, all built from
 * LanguageManager string ids. Outside Japanese, Start swaps the three tier label arrays for their
 * _en versions, so it must run before ActivateLabels or ShowRare read them. ShowRare plays a
 * staggered entrance for one tier's labels, then sends them out together on a shared timer.
 */
using System;
using UnityEngine;

public class GatyaUIManager : MonoBehaviour {

	public const int itemExpMaxLength = 35;

	public GameObject gatyaButton;
	public GameObject menu;

	public GameObject itemContainer;

	public UILabel itemNameLabel;
	public GameObject itemExpLabels;
	public UILabel[] itemParamsLabels;

	public GameObject[] gekiLabels;
	public GameObject[] chouLabels;
	public GameObject[] normalLabels;

	public GameObject[] chouLabels_en;
	public GameObject[] gekiLabels_en;
	public GameObject[] normalLabels_en;

	public UILabel coinGoldLabel;

	public UILabel itemRareLabel;

	public GameObject black;

	public Color chouGekiRareTop;
	public Color chouGekiRareBottom;
	public Color gekiRareTop;
	public Color gekiRareBottom;
	public Color normalRareTop;
	public Color normalRareBottom;

	void Start() {
		if (LanguageManager.nowLanguage != LanguageManager.LANG_JA) {
			chouLabels = chouLabels_en;
			gekiLabels = gekiLabels_en;
			normalLabels = normalLabels_en;
		}
	}


	/// <summary>
	/// Below 70 uses the normal colors, 90 and up the chou-geki colors, and anything from 70 to
	/// under 90 (say 85) the geki colors.
	/// </summary>
	public void SetItemRare(float rare) {
		if (rare < 70f) {
			itemRareLabel.gradientTop = normalRareTop;
			itemRareLabel.gradientBottom = normalRareBottom;
		} else if (rare >= 90f) {
			itemRareLabel.gradientTop = chouGekiRareTop;
			itemRareLabel.gradientBottom = chouGekiRareBottom;
		} else {
			itemRareLabel.gradientTop = gekiRareTop;
			itemRareLabel.gradientBottom = gekiRareBottom;
		}

		itemRareLabel.text = LanguageManager.getString (340) + " : " + rare + "/100";

	}
	/// <summary>
	/// Only one currency is shown: when gold is zero the coin count appears with string 202,
	/// otherwise the gold count with string 196 and coin is ignored.
	/// </summary>
	public void SetCoinGoldLabel(int coin, int gold) {
		Debug.Log ( coin + "," + gold);
		if(gold == 0) {
			coinGoldLabel.text = LanguageManager.getString(341) + " " + LanguageManager.getString(202) + GetCountString (coin);
		} else {
			coinGoldLabel.text = LanguageManager.getString(341) + " " + LanguageManager.getString(196) + GetCountString (gold);
		}
	}

	/// <summary>
	/// Japanese gets a counter suffix after the number; other languages get a prefix, so 5 becomes
	/// " x5".
	/// </summary>
	private string GetCountString (int num) {
		if(LanguageManager.nowLanguage == LanguageManager.LANG_JA) {
			return num + "枚";
		} else {
			return " x" + num;
		}
	}

	public void ActivateLabels() {

		foreach(GameObject obj in gekiLabels) {
			obj.gameObject.SetActive(true);
		}
		foreach(GameObject obj in chouLabels) {
			obj.gameObject.SetActive(true);
		}
		foreach(GameObject obj in normalLabels) {
			obj.gameObject.SetActive(true);
		}
	}

	public void SetItemExp (string exp) {
		ScreenUtil.setMultipleLine (itemExpLabels, exp, itemExpMaxLength);
	}

	public void SetItemParams(ParameterFields param) {
		ListX<Tuple<int,float>> params_ = param.toTupleList ();

		// Clearing first leaves unused labels blank instead of showing the previous item's values.
		foreach (UILabel label in itemParamsLabels) {
			label.text = string.Empty;
		}
		// count walks itemParamsLabels in step with the list, so the list must have no more
		// entries than there are labels.
		int count = 0;
		params_.ForEach ((element, index) => {
			string text = string.Empty;
		// Negative values show their magnitude with "down": -3 gives "3 down", while 2 gives "2
		// up!".
		if(element.Item2 < 0) {
				text = -1f * element.Item2 + " down";
			} else {
				text = element.Item2 + " up!";
			}

			// The parameter kind in Item1 is an offset into the string table from 177.
			itemParamsLabels[count].text = LanguageManager.getString (177 + element.Item1) + " " + text;
			count++;
		});
	}

	public void SetItemName (string name) {
		itemNameLabel.text = name;
	}

	public void ShowGatyaButton () {
		menu.SetActive (true);
		ScreenUtil.fadeUI (menu, 0.1f, 0.5f, 0f, 1f, true);
	}

	public void HideGatyaButton (float delay) {
		ScreenUtil.fadeUI (menu, 0.5f, delay, 1f, 0f, true);
	}

	public void ShowRare (AssetData data) {
		Debug.Log ("rare : " + data.rare);
		ShowRare (data.rareType);
	}

	public void FadeoutBlack () {
		ScreenUtil.fadeUI (black, 0.5f, 0f, 0f, 1f, true);
	}

	public void FadefromBlack () {
		ScreenUtil.fadeUI (black, 0.5f, 0f, 1f, 0f, true);
	}

	public void ShowRare(RareType labelType) {
		

		switch (labelType) {
			case RareType.CHOU_GEKI:
				// Each label starts 0.1 s after the previous one (0.1, 0.2, 0.3 s for three
				// labels), first squashed by ScaleSprite, then faded in and scaled.
				for (int i = 0; i < chouLabels.Length; i++) {
					GameObject target = chouLabels [i];
				
					var waitSec = 0.1f * (i + 1);
					

					ScaleSprite (target, new Vector2(10f, 0f));

					ScreenUtil.fadeUI (target, 0.5f, waitSec, 0f, 1f, false);
					ScreenUtil.ScaleUI (target, new Vector2 (0.1f, 0.1f), 0.5f, ScreenUtil.CURVEMODE_EASEOUT, delay: waitSec, fillBefore: false);
				
					// Every timer uses the same delay 0.2 * Length, 0.6 s for three labels, so all
					// labels shake, fade and move out together; target is declared inside the
					// loop, so each callback keeps its own label.
					SimpleTimer.setTimer (0.2f * chouLabels.Length, () => {
						ScreenUtil.shakeUI (target, 0.2f, 1f, 1f, 2f);
						ScreenUtil.fadeUI (target, 1.0f, 1, 1f, 0f, true);
						ScreenUtil.moveUI (target, new Vector2 (0f, -0.3f), 1f, ScreenUtil.CURVEMODE_EASEOUT, moveToDisplayOrigin: true);
					});
				}
				break;
			case RareType.GEKI:
				for (int i = 0; i < gekiLabels.Length; i++) {
					GameObject target = gekiLabels [i];
					var waitSec = 0.1f * (i + 1);

					ScreenUtil.fadeUI (target, 0.5f, waitSec, 0f, 1f, true);
					ScreenUtil.moveUI (target, new Vector2 (0f, 0.5f), 0.5f, ScreenUtil.CURVEMODE_EASEOUT, delay:waitSec);

					SimpleTimer.setTimer (0.2f * gekiLabels.Length, () => {
						ScreenUtil.shakeUI (target, 0.2f, 1f, 1f, 2f);
						ScreenUtil.fadeUI (target, 1.0f, 1, 1f, 0f, true);
						ScreenUtil.moveUI (target, new Vector2 (0f, -0.3f), 1f, ScreenUtil.CURVEMODE_EASEOUT, moveToDisplayOrigin: true);
					});
				}
				break;
			case RareType.NORMAL:
				// The normal tier staggers by 0.15 s and exits without the shake.
				for (int i = 0; i < normalLabels.Length; i++) {
					GameObject target = normalLabels [i];
					var waitSec = 0.15f * (i + 1);

					ScreenUtil.fadeUI (target, 0.5f, waitSec, 0f, 1f, true);
					SimpleTimer.setTimer (0.2f * normalLabels.Length, () => {
						ScreenUtil.fadeUI (target, 1.0f, 1, 1f, 0f, true);
						ScreenUtil.moveUI (target, new Vector2 (0f, -0.3f), 1f, ScreenUtil.CURVEMODE_EASEOUT,  moveToDisplayOrigin: true);
					});
				}
				break;
			default:
				break;
			
		}
		
	}

	public void ShowItemWindow() {
		ScreenUtil.fadeUI (itemContainer, 0.5f, 0f, 0f, 1f, true);
	}

	public void HideItemWindow() {
		// Sets alpha directly, so hiding is instant while ShowItemWindow fades.
		itemContainer.GetComponent<UIWidget> ().alpha = 0f;
	}

	/// <summary>
	/// Multiplies the current relativeSize per axis rather than setting it, so (1, 1) with (10, 0)
	/// becomes (10, 0).
	/// </summary>
	void ScaleSprite (GameObject target, Vector2 scaleMagnification) {

		UIStretch stretch = target.GetComponent<UIStretch> ();
		Vector2 beforeSize = new Vector2 (stretch.relativeSize.x * scaleMagnification.x,
		                                 stretch.relativeSize.y * scaleMagnification.y);

		stretch.relativeSize = beforeSize;

	}
}
