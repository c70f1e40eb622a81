/*
 * Keeps two anchor renderers built from a prefab for a Player: index 0 is the left anchor and
 * index 1 is the right. It also tracks which renderer is the main anchor that the player hangs
 * from. MainAnchor is -1 while no anchor has landed. OnAnchorLanding sets it, and ApartOf or
 * ApartAll reset it and tell the player. setUpAnchorManager must run before any geometry query,
 * since those queries index renderers. A new shot always goes to the anchor that is not main, so a
 * second anchor can fly while the first still holds.
 */
using UnityEngine;


public class AnchorManager : MonoBehaviour {
	public static int ANCHOR_LEFT = 0;
	public static int ANCHOR_RIGHT = 1;
	public GameObject rendererPrehab;
	public AnchorRenderer[] renderers;
	
	public Player player;

	/// <summary>
	/// Index into renderers of the anchor that landed last, or -1 when none has; every public
	/// getter checks for -1 before indexing.
	/// </summary>
	public int MainAnchor = -1;

	// Use this for initialization
	void Start () {
	}


	public bool isMainAnchorAttached(){
		if (MainAnchor == -1)
			return false;
		return renderers [MainAnchor].anchorState == AnchorRenderer.ANCHOR_STATE_ATTACHED;
	}

	/// <summary>
	/// Creates both renderers as siblings of this object and tells each its own index through
	/// myType. Each is rooted on the player's Anchor_l or Anchor_r child transform.
	/// </summary>
	public  void setUpAnchorManager(Player p){

		
		player = p;
		
		renderers = new AnchorRenderer[2];

		for(int i=0;i<2;i++){
			GameObject g = (GameObject)  Instantiate(rendererPrehab);
			g.name = "AnchorRenderer_"+i;
			g.transform.parent= transform.parent;
			renderers[i]=g.GetComponent<AnchorRenderer>();
			renderers[i].anchorManager = this;
			renderers[i].myType = i;
		}
		renderers [0].AnchorRootPoint = Player.findObject (p.transform, "Anchor_l").transform;
		renderers [1].AnchorRootPoint = Player.findObject (p.transform, "Anchor_r").transform;
	}

	
	
	/// <summary>
	/// Vector from the anchor's root point to where it is stuck. If the destination transform is
	/// gone, every anchor is released first and zero is returned, which also resets MainAnchor to
	/// -1.
	/// </summary>
	Vector3 getAnchorVector(int anchorType) {
		if (renderers [anchorType].destination == null) {
			Debug.LogWarning("[AnchorManager] anchor destination is gone.");
			ApartAll();
			return Vector3.zero;
		}
		
		Vector3 Vr = renderers [anchorType].destination.position - renderers [anchorType].AnchorRootPoint.position;
		return Vr;
	}
	
	Vector3 getAnchorDirection(int anchorType) {
		return getAnchorVector (anchorType).normalized;
	}
	public Vector3 getAnchorDirection() {
		if (MainAnchor == -1) {
			print ("mainAnchor is -1");
			return Vector3.zero;
		}
		return getAnchorDirection (MainAnchor);
	}
	public float getAnchorDistance() {
		if (MainAnchor == -1) {
			print ("mainAnchor is -1");
			return 0;
		}
		return getAnchorVector (MainAnchor).magnitude;
	}
	
	public Vector3 getMainAnchorPointPosition() {
		Vector3 ret;
		if (MainAnchor == -1) {
			ret = Vector3.zero;
		} else {
			if (renderers [MainAnchor].destination != null) {
				ret = renderers [MainAnchor].destination.position;
			} else {
				ret = Vector3.zero;
			}
		}
		return ret;
	}
	


	/// <summary>
	/// When the velocity points away from the main anchor point (negative dot with the
	/// root-to-destination direction), it is replaced by Player.getShadowOf2DPlane against the
	/// plane whose normal is that direction. With no main anchor the direction is zero, the dot is
	/// 0 and the velocity passes unchanged.
	/// </summary>
	public Vector3 VelocityFilter(Vector3 velocity) {//与えられた速度をアンカーの制限に合わせて変更して返す
		Vector3 anchorNormal = getAnchorDirection().normalized; 
		if (Vector3.Dot (velocity, anchorNormal) < 0) {
			velocity = Player.getShadowOf2DPlane(velocity, Vector3.zero, anchorNormal.normalized);
		}		
		return velocity;
	}

	void ShootTo(int anchorType,Transform dest){
				renderers [anchorType].ShootTo (dest);

	}
	public void ShootTo(Transform dest){

		// Picks the slot that is not main: MainAnchor 0 gives 1 and 1 gives 0. With no main
		// anchor, Abs(-1 - 1) = 2 is out of range, so the next check forces it to 0.
		int notMainAnchor = Mathf.Abs (MainAnchor - 1);

		if (MainAnchor == -1) {
						notMainAnchor = 0;
				}
		// An anchor already stuck in that slot is released before it is shot again.
		if (renderers [notMainAnchor].isAnchored ()) {
			renderers[notMainAnchor].Apart();
				}

		ShootTo (notMainAnchor, dest);
		

	}

	void ApartOf(int anchorType){
		if(renderers [anchorType].isAnchored ()){
			renderers [anchorType].Apart ();
		}
		// Only when both anchors are free does the main anchor reset and the player get
		// OnAnchorAparted.
		if (!renderers [0].isAnchored () && !renderers [1].isAnchored ()) {
			MainAnchor=-1;
			player.OnAnchorAparted();
		}
	}

	/// <summary>
	/// OnAnchorAparted is sent here unconditionally, even when ApartOf has already sent it for the
	/// last attached anchor.
	/// </summary>
	public void ApartAll(){
		ApartOf (0);
		ApartOf (1);
		MainAnchor = -1;
		player.OnAnchorAparted ();
	}
	/// <summary>
	/// The latest landing becomes main, even while the other anchor is still attached.
	/// </summary>
	public void OnAnchorLanding(int anchorType){
		MainAnchor=anchorType;
		player.OnAnchorLanded ();

	}
	
	// Update is called once per frame
	void Update () {
		if (player == null)
						return;
		if (!player.enabled)
			return;
		if (renderers == null) {
						return;
				}

		if (player.isDragging) {
						for( int i = 0 ; i < 2 ; i++ ){
								if(renderers[i].isAnchored()){
										if(Vector3.Dot(renderers[i].originDirection ,getAnchorDirection(i)) < 0){


											if(renderers[i].destination.parent.gameObject.name.Contains("marker")){
												if(player.isInAttackToKyojin)
												{

												}
											}




										}
								}
						}
				}

	}

	/// <summary>
	/// Returns the destination of an anchor stuck to a transform whose parent's name contains
	/// marker. If both anchors match, index 1 wins because the loop keeps the last match.
	/// </summary>
	public Transform getAnchoredKyojinMarker(){
		Transform ret = null;
		for( int i = 0 ; i < 2 ; i++ ){
			if(renderers[i].destination != null){
				if(renderers[i].destination.parent.gameObject.name.Contains("marker")){
					ret= renderers[i].destination;
				}
			}
		}
		return ret;
	}


}
