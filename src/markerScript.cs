using UnityEngine;

public class markerScript : MonoBehaviour {

    public EnemyManager manager;

	// Use this for initialization
	void Start () {
        // Button clicks are sent to this object, so NGUI calls onMarkerClick here.
        this.GetComponent<UIButtonMessage>().target = gameObject;
        manager = GameObject.Find("EnemyManager").GetComponent<EnemyManager>();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void onMarkerClick() {
        manager.onMarkerClick(this.gameObject);
    }

}
