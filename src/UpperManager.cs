using UnityEngine;

/// <summary>
/// Header object that GatyaManager finds children under to fill in the name, reading, star and
/// text.
/// </summary>
public class UpperManager : MonoBehaviour {
	
	public UpperManager(){}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
