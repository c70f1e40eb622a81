/*
 * Spawns a banner prefab showing a message, animates it in on Start, then animates it out again
 * after 3.5 seconds.
 */
using UnityEngine;

public class BattleMessage : MonoBehaviour {
	public static void Show (string message,bool isBlue) {
		BattleMessage battleMessage = (Instantiate(Resources.Load("Outdoor/BattleMessage")) as GameObject).GetComponent<BattleMessage>();
		battleMessage.transform.FindChild("letter").gameObject.GetComponent<UILabel>().text = message;
		// isBlue picks a white backing tint; otherwise the backing is black.
		battleMessage.transform.FindChild("back").gameObject.GetComponent<UIWidget>().color = (isBlue) ? Color.white : Color.black;
	}
	void Start () {
		ScreenUtil.shakeUI (gameObject, 0.6f, 0f, 1f, 1f,false);
		SimpleTimer.setTimer (3.5f, delegate() {
			ScreenUtil.shakeUI(gameObject,1f, 1f,0f,1f,false);
		});
	}
}
