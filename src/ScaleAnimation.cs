/*
 * Animates a UIStretch size. startAnimation records the current relativeSize, and a helper
 * object's Update holds the size at zero until the delay passes. It then eases the size from the
 * recorded value plus initialScaleRate down to the recorded value, and destroys itself. Timing
 * uses realtimeSinceStartup, so Time.timeScale does not affect it.
 */
using UnityEngine;

public class ScaleAnimation : MonoBehaviour {

	private float initialScaleRate;

	private float startTime;
	private float endTime;

	private GameObject targetGameObject;
	private UIStretch target;

	private float x;
	private float y;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.realtimeSinceStartup >= startTime){
			// With interval 0.5 and initialScaleRate 0.4, 0.25 s in gives bairitu 0.5 and a size
			// of x + 0.2.
			float bairitu = ( Time.realtimeSinceStartup - startTime) / (endTime - startTime);
			
			if(bairitu < 1){
				target.relativeSize.x = x + (1-bairitu)*initialScaleRate;
				target.relativeSize.y = y + (1-bairitu)*initialScaleRate;
			}else if (bairitu >= 1) {
				target.relativeSize.x = x;
				target.relativeSize.y = y;
				Destroy(gameObject);
			}
			
		}else{
			// Zero size during the delay keeps the widget hidden.
			target.relativeSize.x = 0;
			target.relativeSize.y = 0;
		}
	}
	
	public static GameObject startAnimation(GameObject targetGameObject,float initialScaleRate,float interval,float delay){
		
		GameObject gameObject = (GameObject) Instantiate(new GameObject());
		
		ScaleAnimation a = gameObject.AddComponent<ScaleAnimation>();
		
		a.targetGameObject = targetGameObject;
		a.target = targetGameObject.GetComponent<UIStretch>();
		a.initialScaleRate = initialScaleRate;
		a.startTime = Time.realtimeSinceStartup + delay; //Time.time start from 0:00
		a.endTime = a.startTime + interval;
		
		a.x = a.target.relativeSize.x;
		a.y = a.target.relativeSize.y;
		
		return gameObject;
	}
}
