/*
 * Draws a line from this object to a fixed point. The point lies radius units from the root
 * transform's position, in the direction of this object, with both positions first passed twice
 * through Player.vecConvert. Start sets the endpoint once, and Update moves the near end with the
 * object every frame.
 */
using UnityEngine;

public class SimpleLiner : MonoBehaviour {

    LineRenderer liner;

    Vector3 groundPos;

    public Material lineMaterial;

    private static float radius = 10.0f;

	// Use this for initialization
	void Start () {
        GameObject obj = Instantiate(Resources.Load("LineRenderer")) as GameObject;
        liner = obj.GetComponent<LineRenderer>();
        liner.SetWidth(0.2f, 0.2f);

        // Walks up to the topmost transform and parents the line there rather than to this object.
        var parent = transform;
        while (parent.parent != null){
            parent = parent.parent;
        }
        obj.transform.parent = parent;;

        var groundCenter = Player.vecConvert(Player.vecConvert(parent.position));
        var thisPos = Player.vecConvert(Player.vecConvert(transform.position));

        groundPos = ((thisPos - groundCenter).normalized * radius) + groundCenter; 
	}
	
	// Update is called once per frame
	void Update () {
        liner.SetPosition(0, transform.position);
        liner.SetPosition(1, groundPos);
	}
}
