using UnityEngine;

/// <summary>
/// Status card shown on joining; it can be hidden only after 0.7 seconds, and only once.
/// </summary>
public class ORStatus : MonoBehaviour {
	public ORStatusDelegate OnFinished;
	public ORStatusDelegate OnDestroyed;
	
	public delegate void ORStatusDelegate();
	
	private bool canFinish;
	private bool canHide;

	// Use this for initialization
	void Start () {
		// Blocks hiding until the slide-in of the same length has finished.
		SimpleTimer.setTimer (0.7f, enFinishable);
		canHide = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Sets the text of the UILabel on the named child of s.
	/// </summary>
	private static void replace(GameObject s, string name, string value) {
		Player.findObject (s.transform, name).GetComponent<UILabel> ().text = value;
	}
	
	/// <summary>
	/// show char status before main scene(when connected and joined)
	/// </summary>
	/// <returns>The status on instatiate</returns>
	/// <param name="statusPrehab">Status prehab.</param>
	/// <param name="params">Parameters.</param>
	/// <param name="onfinished">Onfinished.</param>
	public static GameObject ShowStatus (GameObject statusPrehab, PlayerParameters p, ORStatusDelegate onfinished, ORStatusDelegate ondestroyed)
	{
		GameObject result = (GameObject)Instantiate (statusPrehab);
		result.GetComponent<ORStatus> ().OnFinished = onfinished;
		result.GetComponent<ORStatus> ().OnDestroyed = ondestroyed;

		replace (result, "chara", p.character.name);
		replace (result, "vmg_r", p.vmg.name);
		replace (result, "blade_r", p.blade.name);
		float[] arr = p.toArray ();
		// Stat labels are numbered from 1: arr[0] goes to "sr1"; values are cut to whole numbers.
		for (int j=0; j<arr.Length; j++) {
			replace(result, "sr"+(j+1), ""+(int)arr[j]);
		}
		ScreenUtil.fadeUI (result, 0.7f, 0, 0, 1f, true);
		ScreenUtil.moveUI (result, new Vector2 (-1, 0), 0.7f, ScreenUtil.CURVEMODE_EASEOUT, false, 0f, true, true);
		result.GetComponent<UIWidget>().alpha = 1f;
		return result;
	}

	/// <summary>
	/// call first argumnet callback when this is finished
	/// second argument callback is transition finished
	/// this finished when flicked or transition to end
	/// </summary>
	public void HideAndDestroy() {
		// Both gates must pass; canHide stays false afterwards, so a second call does nothing.
		if (!canFinish) {
			return;
		}

		if(!canHide) {
			return;
		}

		canHide = false;
		OnFinished();
		Debug.Log ("hide");
		ScreenUtil.moveUI (gameObject, new Vector2 (1, 0), 0.7f, ScreenUtil.CURVEMODE_EASEOUT, true, 0, false, true);
		
		// Destroy waits 1 second so the 0.7 second slide-out can finish; OnDestroyed runs after
		// that.
		SimpleTimer.setTimer (1f, destroy);
	}
	
	public void Forcefinishable() {
		canFinish = true;
	}

	private void enFinishable() {		
		canFinish = true;
	}

	private void destroy(){
		Destroy (gameObject);
		// OnDestroyed must be set, since it is called without a null check.
		OnDestroyed ();
	}
}
