using UnityEngine;

public class UIEffectTest : MonoBehaviour {
    /*
     * for Effecter checking
     */


	// Use this for initialization
	void Start () {
        // Shows a panel after 4 s, for 6 s, with no texture.
        LevelWindow.Show(null, "tester", 45000, 1000, 6, 4);
	}
	
	// Update is called once per frame
	void Update () {
	}

}
