using UnityEngine;

/// <summary>
/// Hands its room data to the outdoor menu when clicked.
/// </summary>
public class BattleComponent : MonoBehaviour {
	public MMORoom data;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Clicked () {
		OutdoorMenu.instance.OnSelect (data);
	}
}
