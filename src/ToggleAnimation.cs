/*
 * Moves one object's UIAnchor horizontal offset linearly between two values over a set interval;
 * startAnimation creates a separate object carrying this component, which destroys itself on
 * arrival.
 */
using UnityEngine;

public class ToggleAnimation : MonoBehaviour {
	float initialRelativeOffset;//開始時のオフセット
	float endRelativeOffset;//終了時のオフセット

	float startTime;//始まる時間
	float endTime;//終わる時間

	GameObject targetGameObject;//このオブジェクトをアニメーションさせる
	UIAnchor target;//targetGameObject の UIAnchor

	public static GameObject startAnimation(GameObject targetGameObject,float offset_prev,float offset,float interval){
		GameObject g = (GameObject)Instantiate(new GameObject ());
		ToggleAnimation a = g.AddComponent<ToggleAnimation> ();
		a.targetGameObject = targetGameObject;
		a.target = targetGameObject.GetComponent<UIAnchor> ();
		a.startTime = Time.time;
		a.endTime = a.startTime + interval;
		a.initialRelativeOffset = offset_prev;
		a.endRelativeOffset = offset;

		return g;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		//開始時間を過ぎている場合
		if (Time.time >= startTime) {
			//進行度 (0 -> 開始時 ~ 1 -> 終わるとき)
			var progress = (Time.time - startTime) / (endTime - startTime);
			// With a 0.3-second interval, 0.15 seconds in gives progress 0.5 and an offset halfway
			// between the two values; from progress 1 on, the offset is set exactly to the end
			// value.
			if(progress < 1){
				target.relativeOffset.x =  (1f - progress) * initialRelativeOffset + progress * endRelativeOffset;
			}else if(progress >= 1){
				//強制的に終了時の場所に合わせる
				target.relativeOffset.x = endRelativeOffset;
				Destroy(gameObject);
			}
		}
	}
}
