/*
 * Menu panel whose suspend and abort handlers each open a question dialog and hand it the outdoor
 * manager's matching mission call as its callback.
 */
using UnityEngine;

public class OIQuit : OIComponent {

	// Use this for initialization
	void Start () {
				
	}
	
	// Update is called once per frame
	void Update () {
				
	}

	public override void Show() {

	}

	public void OnSuspend() {
		SimpleDialog.showDialog(SimpleDialog.DialogType.Question, LanguageManager.getString(309), () => {
			OutDoorManager.manager.SuspendMission();
		});
	}

	public void OnAbort() {
		SimpleDialog.showDialog(SimpleDialog.DialogType.Question, LanguageManager.getString(310), () => {
			OutDoorManager.manager.AbortMission();
		});
	}

}
