/*
 * Draws an anchor rope as a LineRenderer polyline through a chain of simulated points that fly
 * from AnchorRootPoint to the destination transform, then hold taut once they land. ShootTo seeds
 * the chain with one point and an upward launch speed, and sets the state to flying. While flying,
 * each Update moves every point toward the destination under gravity and adds a new root point
 * every ANCHOR_DEVIDE seconds. Once the head point is farther from the root than the destination
 * is, the state becomes attached and anchorManager is told. Apart empties the chain and destroys
 * the trail. ShootTo must run before flying or attached updates, since points is only created
 * there.
 */
using UnityEngine;
using System.Collections;

public class AnchorRenderer : MonoBehaviour {
	private LineRenderer line;
	public Transform destination;
	/// <summary>
	/// A class, not a struct, so a point taken out of the ArrayList is changed in place and every
	/// edit is kept for the next frame.
	/// </summary>
	private class Vector3Object : Object {
		public float x,y,z;
		public Vector3 velocity;
		public Vector3 vector3 () { return new Vector3(x,y,z);}
		public void set(Vector3 vec){
			x = vec.x;
			y = vec.y;
			z = vec.z;
		}
		public static Vector3Object toObject(Vector3 vec){
			Vector3Object data = new Vector3Object();
			data.set(vec);
			data.velocity = Vector3.zero;
			return data;
		}
	};
	
	//static
	public static int ANCHOR_STATE_NONE = 0;
	public static int ANCHOR_STATE_FLYING = 1;
	public static int ANCHOR_STATE_ATTACHED = 2;
	public int anchorState;
	private ArrayList points;
	float ANCHOR_SPEED = 300f;
	float ANCHOR_DEVIDE = 0.01f;
	float ANCHOR_RESTORE_POWER = 400f;
	private float nextGenTime;
	private float initialYSpeed;
	private float shootedTime;
	public Transform AnchorRootPoint;
	private float gravity = 50;
	public AnchorManager anchorManager;
	public int myType;
	public Vector3 originDirection;

	public GameObject trailPrehab;
	public GameObject trail;

	// Use this for initialization
	void Start () {
		line = GetComponent<LineRenderer> ();
		anchorState = ANCHOR_STATE_NONE;
	}
	public bool isAnchored(){
		return anchorState != ANCHOR_STATE_NONE;
	}


	public void ShootTo(Transform t){
		// The trail object is spawned at the root and then moved onto the head point by Update.
		trail = (GameObject)Object.Instantiate (trailPrehab,AnchorRootPoint.position,Quaternion.identity);
		float distance = Vector2.Distance (Player.vecConvert(t.position), Player.vecConvert(AnchorRootPoint.position));
		// Vertical launch speed grows with distance: for a distance of 30, 50 * 30 / 300 gives 5
		// units per second upward.
		initialYSpeed = gravity * distance / ANCHOR_SPEED;
		shootedTime = Time.time;
		destination = t;
		points = new ArrayList ();
		anchorState = ANCHOR_STATE_FLYING;
		Vector3Object v = Vector3Object.toObject(AnchorRootPoint.position);
		v.velocity = Vector3.up * initialYSpeed;
		points.Add(v);
		nextGenTime = Time.time + ANCHOR_DEVIDE;
	}
	public void Apart(){
		// If destination was already destroyed, the exception is caught and logged, and the reset
		// below still runs.
		try{
			Destroy(destination.gameObject);
		}catch {
			Debug.LogWarning ("[AnchorRenderer] destination is alreadyGone.");
		}
		points.Clear ();
		anchorState = ANCHOR_STATE_NONE;
		Destroy (trail);
		trail = null;
	}

	void Update () {
		if (trail != null && points != null) {
			// The trail follows the head point, which is the first one added.
			trail.transform.position = ((Vector3Object)points[0]).vector3();
		}
		if (anchorState == ANCHOR_STATE_FLYING) {
			for (int i =0; i<points.Count; i++) {
				Vector3Object v = (Vector3Object)points[i];
				Vector3 direction = (destination.position - v.vector3()).normalized ;
				Vector3 diffrence = direction * ANCHOR_SPEED * Time.deltaTime;
				v.velocity -= Vector3.up * Time.deltaTime * gravity;
				// Each point gets a fixed-speed step straight toward the destination, plus its own
				// velocity, which gravity lowers every frame; together they make an arc.
				v.set(diffrence + v.vector3 () + v.velocity * Time.deltaTime);
			}
			if (nextGenTime < Time.time) {
				nextGenTime = Time.time + ANCHOR_DEVIDE;
				Vector3Object v = Vector3Object.toObject(AnchorRootPoint.position);
				// Later points get less lift: one second after the shot, the speed is
				// initialYSpeed / 2.
				v.velocity = Vector3.up * initialYSpeed / (Time.time - shootedTime + 1);
				points.Add(v);
			}
			// Landing is detected when the head has gone farther from the root than the
			// destination is, not when it reaches the destination.
			if (points.Count > 0 && Vector3.Distance(((Vector3Object)points[0]).vector3(),AnchorRootPoint.position)
			    > Vector3.Distance(destination.position,AnchorRootPoint.position)) {
				anchorState = ANCHOR_STATE_ATTACHED;
				foreach(Vector3Object v in points){
					v.velocity = Vector3.zero;
				}
				anchorManager.OnAnchorLanding(myType);
				originDirection = anchorManager.getAnchorDirection();
			}
			
		}
		
		
		if(anchorState == ANCHOR_STATE_ATTACHED){
			Vector3 rootPosition = AnchorRootPoint.position;
			for (int i =0; i<points.Count; i++) {
				Vector3Object v = (Vector3Object)points[i];
				// Despite its name, this is a target position on the root-to-destination segment.
				// With 4 points, i = 0..3 sit at fractions 1, 0.75, 0.5 and 0.25 of the way from
				// the root.
				Vector3 velocity = (destination.position - rootPosition) * (float)(points.Count - i) / points.Count + rootPosition;

				v.velocity += (velocity - v.vector3()) * ANCHOR_RESTORE_POWER * Time.deltaTime;
				// Damping takes 6 * deltaTime of the velocity each frame, about 10% at 60 fps, so
				// the spring settles instead of oscillating.
				v.velocity -= v.velocity *6*Time.deltaTime;
				v.set(v.vector3() + v.velocity * Time.deltaTime);
			}
			((Vector3Object)points[0]).set(destination.position);
		}
		if (anchorState != ANCHOR_STATE_NONE) {
			line.enabled = true;
			// There is one extra vertex, so the rope always ends at the current root position.
			line.SetVertexCount (points.Count+1);
			for (int i =0; i<points.Count; i++) {
				line.SetPosition (i, ((Vector3Object)points[i]).vector3());
			}
			line.SetPosition (points.Count, AnchorRootPoint.position);
		} else {
			line.enabled = false;
		}
	}
}
