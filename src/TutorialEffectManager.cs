/*
 * Static helpers for tutorial overlays: a title banner, one prefab chosen by tutorial type, a
 * purpose box with text, an animated "OK", and indicator calls forwarded to Tutorialv2Manager. The
 * tutorial and purpose fields hold the objects currently shown so the Dismiss calls can fade and
 * destroy them. ShowTutorial always shows a purpose box too, and DismissTutorial always dismisses
 * the purpose first.
 */
using UnityEngine;

public class TutorialEffectManager : MonoBehaviour {
	static GameObject tutorial;
	static GameObject purpose;

	public static void Title(string mainTitle, string SubTitle){
		GameObject newtitle;
		GameObject prefab = Resources.Load("tutorial_title") as GameObject;

		if ( prefab != null ){
			newtitle = Instantiate(prefab) as GameObject;
			// setText takes the subtitle first and the main title second.
			newtitle.GetComponent<TutorialTitle>().setText(SubTitle,mainTitle);
		}
	}

	public static void ShowTutorial(int tutorialType, string purposeString){
		GameObject prefab = null;

		// Several types share prefabs: 0 and 3 load the joystick, and 4, 6, 8 and 9 load the
		// action button. Other types load nothing and leave the tutorial field unchanged.
		switch(tutorialType){
		case 0:
			prefab = Resources.Load("tutorial_joystick") as GameObject;
			break;
		case 1:
			prefab = Resources.Load("tutorial_move") as GameObject;
			break;
		case 2:
			prefab = Resources.Load("tutorial_tap_wall") as GameObject;
			break;
		case 3:
			prefab = Resources.Load("tutorial_joystick") as GameObject;
			break;
		case 4:
			prefab = Resources.Load("tutorial_tap_actionbutton") as GameObject;
			break;
		case 5:
			prefab = Resources.Load("tutorial_tap_lock") as GameObject;
			break;
		case 6:
			prefab = Resources.Load("tutorial_tap_actionbutton") as GameObject;
			break;
		case 7:
			prefab = Resources.Load("tutorial_tap_neck") as GameObject;
			break;
		case 8:
			prefab = Resources.Load ("tutorial_tap_actionbutton") as GameObject;
			break;
		case 9:
			prefab = Resources.Load ("tutorial_tap_actionbutton") as GameObject;
			break;
		default:
			break;

		}

		if (prefab != null) {
			tutorial = Instantiate (prefab) as GameObject;
		}

		// Type 3 reuses the joystick prefab but sets moveToward.
		if(tutorialType == 3){
			tutorial.GetComponent<TutorialJoystick>().moveToward = true;
		}
		ShowPurpose (purposeString);
	}

	public static void DismissTutorial(bool withoutOK = false){
		DismissPurpose (withoutOK);

		if (tutorial == null) {
			return;
		}

		// The local copy makes the timer destroy this object even if the field is reassigned
		// meanwhile.
		GameObject _tutorial = tutorial;

		ScreenUtil.fadeUI(_tutorial, 0.5f, 0f, 1f, 0f, true);

		// The 1 s timer outlasts the 0.5 s fade.
		SimpleTimer.setTimer(1f,()=>{
				_tutorial.SetActive(false);
				Destroy(_tutorial);
				_tutorial = null;
		});
	}






	public static void ShowPurpose(string purposeString){
		GameObject prefab = Resources.Load("tutorial_box") as GameObject;
		// An existing box is not dismissed here; the field tracks only the newest one.
		purpose = Instantiate(prefab) as GameObject;
		ScreenUtil.setMultipleLine(purpose, purposeString, 15);
	}

	//okがでます
	public static void DismissPurpose(bool withoutOK = false){
		if (purpose == null) {
			return;
		}
		
		// Without the OK, the box is destroyed at once, with no fade.
		if (withoutOK) {
			purpose.SetActive (false);
			Destroy(purpose);
			purpose = null;
			return;
		}
		
		ScreenUtil.fadeUI(purpose, 0.5f, 0f, 1f, 0f, true);
		GameObject _purpose = purpose;
		
		SimpleTimer.setTimer(1f,()=>{
			if(_purpose != null){
				_purpose.SetActive(false);
				Destroy(_purpose);
				// The field is cleared only if it still points at this box, so a box shown during
				// the fade is kept.
				if(purpose == _purpose){
					purpose = null;
				}
			}
		});

		// The OK waits 0.3 s, then fades in over 0.6 s while rising 0.05. It fades out over 0.4 s
		// at 2.2 s and is destroyed at 4.0 s.
		GameObject ok = Instantiate (Resources.Load ("tutorial_ok") as GameObject) as GameObject;
		ok.GetComponent<UISprite>().alpha = 0;
		ScreenUtil.fadeUI (ok, 0.6f, 0.3f, 0, 1f, true);
		// Starting 0.05 lower means the upward move ends at the prefab's own position.
		ok.transform.localPosition = new Vector3 (ok.transform.localPosition.x, ok.transform.localPosition.y - 0.05f, ok.transform.localPosition.z);
		ScreenUtil.moveUI (ok, new Vector2(0, 0.05f), 0.6f, ScreenUtil.CURVEMODE_EASEOUT, false, 0.1f, false, true);
		SimpleTimer.setTimer (2.2f, () => {
			ScreenUtil.fadeUI(ok, 0.4f, 0, 1, 0f, true);
			});
		SimpleTimer.setTimer (2.2f + 1.8f, () => {
			ok.SetActive(false);
			Destroy(ok);
		});
	}

	public static void ShowIndicate(int indicateType){
		Tutorialv2Manager.indicator.Indicate(indicateType);
	}

	public static void DismissIndicate(){
		Tutorialv2Manager.indicator.Dismiss();
	}

}
