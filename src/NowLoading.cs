/*
 * Shows an animated loading overlay while a request runs, then hands the result to a callback on
 * the main thread. Start disables the colliders under "UI Root". end may be called from another
 * thread, so it only stores the callback and content and raises a flag. The next Update sees the
 * flag, restores the colliders and destroys the overlay. It then either reports an expired version
 * through the static delegate or calls the stored callback.
 */
using UnityEngine;

public class NowLoading : MonoBehaviour
{

	public delegate void OnVersionExpiredDelegate();

	public static OnVersionExpiredDelegate versionExpiredDelegate;

	GameObject g;
	
	public GameObject loading1;
	public GameObject loading2;
	public GameObject loading3;
	public GameObject loading4;
	public GameObject loading5;
	public GameObject loading_str;

	/// <summary>
	/// Volatile because end runs on the request thread while Update reads the flag on the main
	/// thread.
	/// </summary>
	volatile bool deleteFlag = false;
	Server.OnGetInfo myDelegate;
	object myContent;
	
	Server.Player player;
	
	float speed1 = 300; // 本家移動用
	float speed2 = 350; // 顔移動用
	float speed3 = -250; // 背景近移動用
	float speed4 = -75; // 背景遠移動用
	float speed5 = 200; // ロボ移動用

	// Use this for initialization
	void Start ()
	{
		ScreenUtil.setChildColiderEnabled(GameObject.Find("UI Root"),false);
		player = Server.Player.myPlayer();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (deleteFlag) {
			ScreenUtil.setChildColiderEnabled(GameObject.Find("UI Root"),true);
			g.SetActive (false);
			Destroy (g);
			// Content starting with "VersionExpired" goes to versionExpiredDelegate when one is
			// set. With none set, the stored callback still runs, but it receives null.
			if (myContent != null && myContent.GetType().Name.Equals("String") && ((string)myContent).StartsWith("VersionExpired")) {
				
				Debug.LogWarning("VersionExpired");
				myContent = null;
				
				if(versionExpiredDelegate != null){

					versionExpiredDelegate();
					return;
					
				}
				
			}
			if(myDelegate!=null){
				
				myDelegate(myContent);
				
			}

		}

		// Each angle comes from elapsed time rather than being accumulated, so it never drifts. A
		// negative speed turns that layer the other way.
		loading1.transform.eulerAngles = new Vector3 (loading1.transform.eulerAngles.x, loading1.transform.eulerAngles.y, -Time.time * speed1);
		loading2.transform.eulerAngles = new Vector3 (loading2.transform.eulerAngles.x, loading2.transform.eulerAngles.y, -Time.time * speed2);
		loading3.transform.eulerAngles = new Vector3 (loading3.transform.eulerAngles.x, loading3.transform.eulerAngles.y, -Time.time * speed3);
		loading4.transform.eulerAngles = new Vector3 (loading4.transform.eulerAngles.x, loading4.transform.eulerAngles.y, -Time.time * speed4);
		loading5.transform.eulerAngles = new Vector3 (loading5.transform.eulerAngles.x, loading5.transform.eulerAngles.y, -Time.time * speed5);

		// Fades by 0.016 per frame and jumps back to full once at or below 0.2, which makes the
		// text blink.
		if (loading_str.GetComponent<UIWidget> ().alpha > 0.2f) {
			loading_str.GetComponent<UIWidget> ().alpha -= 0.016f;
		} else {
			loading_str.GetComponent<UIWidget> ().alpha = 1f;
		}

	}

	public void end(Server.OnGetInfo del = null, object content = null)
	{
		myContent = content;
		myDelegate = del;
		deleteFlag = true;
	}


	public static NowLoading show(){

		return show ((GameObject)Resources.Load ("NowLoading"));

	}

	public static NowLoading show(GameObject NowLoadingPrehab)
	{
		GameObject dialog = (GameObject)Instantiate (NowLoadingPrehab);
		NowLoading n = dialog.GetComponent<NowLoading> ();
		n.g = dialog;
		dialog.SetActive (true);
		return n;
	}

}
