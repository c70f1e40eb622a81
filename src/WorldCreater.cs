using UnityEngine;

public class WorldCreater : MonoBehaviour {
	/// <summary>
	/// Holds only a prefab reference, and Start and Update do nothing.
	/// </summary>
	public GameObject boxPrehab;
	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
	
	}
}
