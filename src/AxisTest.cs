using UnityEngine;

public class AxisTest : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		// Logs the result once, for fixed sample axes.
		Debug.Log(ScreenUtil.GetVector3As(new Vector3(1,1,0), new Vector3(0,0,1),new Vector3(1,0,0)));
			
	}
	
	// Update is called once per frame
	void Update () {
	}
}
