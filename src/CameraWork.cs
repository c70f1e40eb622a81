/*
 * A third-person follow camera for Player.myPlayer, driven through static state (viewRotation,
 * viewDistance, motionState, autolockTarget) that other code can set. Each Update computes a
 * target position with calcDestination and aims a hidden child "dammy" transform to get a target
 * rotation. It then moves the camera 20% of the way to that position and slerps toward dammy's
 * rotation. There are three aiming cases: lock-on to autolockTarget's next weak point, the main
 * anchor point's direction, or the player. When BakeCameraPosition has enabled the colour curves,
 * Update instead drifts to a fixed baked pose and fades saturation. Start sets myCamera, which the
 * static helpers rely on.
 */
using UnityEngine;

public class CameraWork : MonoBehaviour {
	public static CameraWork myCamera;
	public static float viewDistance;
	private static float BASE_DIST = 1.5f;
	public static Vector2 viewRotation;
	public Vector2 streetVector;
	public Vector2 rotation;
	GameObject dammy;
	float defaultViewField;
	static float ROTATION_Y_MIN = 0.15f;
	static float ROTATION_Y_SECOND = 1f;
	static float ROTATION_Y_MAX = 4.5f;
	static float CAMERA_MIN_DISTANCE = 5;
	public static float AUTOLOCK_DISTANCE = 50;
	public static BasicEnemy autolockTarget;
	Vector2 recordedForward;

	//MotionEvent
	public static int MOTION_STATE_NONE = 0;
	public static int MOTION_STATE_POWERUP_STARTED = 1;
	public static int MOTION_STATE_POWERUP_ENDED = 2;
	public static int MOTION_STATE_GRAB_STARTED = 3;
	public static int MOTION_STATE_GRABBED = 4;
	public static int motionState;
	public static float powerupedTime;
	public static Vector3 GrabbedPosition;

	//Camera Baking
	public static bool isCameraBaked = false;
	private static Transform bakedTransform;
	private static float bakedTime;
	public static int CAMERA_BAKE_TYPE_GOAL = 1;
	public static int CAMERA_BAKE_TYPE_EAT = 0;
	public static int CAMERA_BAKE_TYPE_CRAWL_EAT = 2;
	
	public static bool isNormalRotate = false;

	public ColorCorrectionCurves curves;

	// Use this for initialization
	void Start () {
		isNormalRotate = FlagManager.getFlag (FlagManager.BOOL_IS_NORMAL_CAMERA);
		curves = GetComponent<ColorCorrectionCurves> ();
		myCamera = this;
		viewDistance = BASE_DIST;
		viewRotation = new Vector2 (0 , 0.2f);
		// dammy is used only as a scratch transform, so that LookAt can produce the rotation the
		// camera eases toward.
		dammy = new GameObject ();
		dammy.name = "dammy";
		dammy.transform.parent = transform;
		defaultViewField = GetComponent<Camera> ().fieldOfView;
		try {
		Player.CharacterLightIntensity = GameObject.Find ("CharacterLight").GetComponent<Light> ().intensity;
				}catch{
			Debug.LogWarning ("[CameraWork] Threre is no CharacterLight.");
		}
		if (curves != null) {
			curves.enabled = false;}
	}
	/// <summary>
	/// Drops baked mode and lock-on. The curves component is left unchanged.
	/// </summary>
	public static void reset () {
		isCameraBaked = false;
		autolockTarget = null;
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing runs without a player or while time is almost stopped.
		if (Player.myPlayer == null || Time.timeScale < 0.05f) {
			return;		
		}
		if (curves != null && curves.enabled) {
			if(isCameraBaked){
				
				// The camera moves 3 * deltaTime of the remaining gap each frame, 6% at deltaTime
				// 0.02, so it closes in on the baked pose without snapping.
				transform.position = (bakedTransform.position - transform.position) * 3f * Time.deltaTime + transform.position;
				transform.rotation = Quaternion.Slerp(transform.rotation , bakedTransform.rotation,Time.deltaTime * 2f);
			}
			curves.enabled = true;
			// Saturation falls linearly from 1 to 0 over the 5 seconds after the clear time: 2.5 s
			// later it is 0.5, and from 5 s on it stays 0.
			curves.saturation = - Mathf.Min((float)( Time.time - Result.lastResult.rank.cleartime)/5f,1f) + 1;
			return;
		}
		// Speed 20 with no jog gives 2 + 1.5 = 3.5. Only a downward jog adds distance, so jog y -1
		// raises it to 6.5.
		viewDistance = Player.myPlayer.velocity.magnitude * 0.1f + BASE_DIST - Mathf.Min(FingerManager.jogVector.y, 0f) * 3f;
		if (Player.myPlayer.isHorseRide) {
			viewDistance = BASE_DIST * 2f;
		}
		GetComponent<Camera> ().fieldOfView = defaultViewField + Player.myPlayer.velocity.magnitude * 0.6f;
		if(Player.myPlayer.isInAttackToKyojin){
			viewDistance += 10f;
		}
		if(Player.myPlayer.isInAttackToKyojinOnGround){
			GetComponent<Camera> ().fieldOfView = defaultViewField + Player.myPlayer.velocity.magnitude * 1f;
			viewDistance = BASE_DIST;
		}
		if(motionState == MOTION_STATE_POWERUP_STARTED){
			// The view narrows 20 degrees per second after the power-up starts. Nothing here stops
			// it; only a state change does.
			GetComponent<Camera>().fieldOfView = defaultViewField - (Time.time - powerupedTime) * 20f;
		}else if(motionState == MOTION_STATE_POWERUP_ENDED){
			// This starts 50 degrees wide and returns to the default over one second, then the
			// state clears.
			GetComponent<Camera>().fieldOfView = defaultViewField + (1f-(Time.time - powerupedTime)) * 50f;
			if(Time.time - powerupedTime > 1){
				motionState = MOTION_STATE_NONE;
			}
		}

		// Guards against a NaN or infinite field of view coming from bad speed or timing values.
		if(float.IsNaN(GetComponent<Camera>().fieldOfView) || float.IsInfinity(GetComponent<Camera>().fieldOfView)){
			GetComponent<Camera>().fieldOfView = defaultViewField;
			print ("view field is NaN");
		}
		rotation = viewRotation;
		Vector3 destination = calcDestination ();
		// dammy starts at the camera so that, in the non-lock cases, its LookAt gives the rotation
		// seen from the camera's own position.
		dammy.transform.position = transform.position;
		if (motionState == MOTION_STATE_GRAB_STARTED) {
			destination = GrabbedPosition;
		}
		Vector3 travelDirection = Vector3.zero;
		if (Player.myPlayer.anchorManager != null) {
			travelDirection = Player.myPlayer.anchorManager.getMainAnchorPointPosition ();
		}
		if (autolockTarget != null) {
			try{
				Vector3 targetPosition = autolockTarget.getNextWeakPoint().transform.position;
				dammy.transform.position = Player.myPlayer.transform.position;
				dammy.transform.LookAt(targetPosition);
				// The camera sits 4 units behind the player along the player-to-weak-point line,
				// or 14 when riding, and no lower than 0.5 above ground level.
				dammy.transform.position -= dammy.transform.forward * 4;
				if (Player.myPlayer.isHorseRide){
					dammy.transform.position -= dammy.transform.forward * 10;
				}

				destination = dammy.transform.position;
				destination = new Vector3 (destination.x, Mathf.Max(destination.y,Player.myPlayer.groundLevel + 0.5f), destination.z);
				// Near the target, the look direction can flip past it. If it turns against the
				// forward recorded while farther away, the jog is reversed, at most once every 2
				// seconds.
				if (Vector2.Distance(Player.vecConvert(targetPosition) , Player.vecConvert(transform.position)) < CAMERA_MIN_DISTANCE) {
					if(Vector2.Dot(Player.vecConvert(dammy.transform.forward), recordedForward) < 0 
					   && Time.time - FingerManager.jogReversedTime > 2){
						print ("Reversing");
						FingerManager.jogReversedTime = Time.time;
						FingerManager.isJogReversed = !FingerManager.isJogReversed;
					}
				} else {
					recordedForward = Player.vecConvert(dammy.transform.forward);
				}
			}catch(System.NullReferenceException){
				print ("null and unlock");
				autolockTarget = null;
			}
		} else if (travelDirection.magnitude > 0.01f && (!FingerManager.isRightFingerUsedInThisFly || FingerManager.isEditerMode)) {
			// The anchor position is passed through Player.vecConvert twice and set to dammy's
			// height. The direction from there back to dammy becomes the new orbit angle, so the
			// orbit lines up with the anchor.
			Vector3 VecPos = Player.vecConvert (Player.vecConvert (travelDirection)) + Vector3.up * dammy.transform.position.y;
			dammy.transform.LookAt (VecPos);
			resetRotation ((dammy.transform.position - VecPos).normalized);
		} else {
			if(Player.myPlayer.isOnGround){
				if(Player.myPlayer.isHorseRide){
					// The look point is the player's planar position at ground level, raised 3
					// units when riding and 1 otherwise. In the air, the player's real height is
					// used instead.
					dammy.transform.LookAt(Player.vecConvert(Player.vecConvert (Player.myPlayer.transform.position)) + Player.myPlayer.groundLevel * Vector3.up + Vector3.up * 3);
				}else{
					dammy.transform.LookAt(Player.vecConvert(Player.vecConvert (Player.myPlayer.transform.position)) + Player.myPlayer.groundLevel * Vector3.up + Vector3.up * 1);
				}
			} else {
				dammy.transform.LookAt(Player.myPlayer.transform.position + Vector3.up * 1);
			}
		}
		// On an invalid destination the camera keeps its current pose for this frame.
		if (! ScreenUtil.isInvalidValue (destination)) {
			transform.position = (destination - transform.position) * 0.2f + transform.position;
			transform.rotation = Quaternion.Slerp (transform.rotation, dammy.transform.rotation, Time.deltaTime * 10f);
			// Vibration offsets are added as Euler degrees after easing, so shake does not build
			// up in the eased rotation.
			transform.rotation = Quaternion.Euler (transform.rotation.eulerAngles + Vector3.right * VibrationManager.VibrateOffset.y + Vector3.up * VibrationManager.VibrateOffset.x);
		} else {
			Debug.LogWarning ("invalid Destination");
		}
		if (isLookAt) {
			// A forced look from LookAtGameObject overrides the eased rotation.
			transform.LookAt(lookingObject.transform.position);
		}
		// The field of view is capped at 140 degrees after all the additions above.
		GetComponent<Camera> ().fieldOfView = Mathf.Min (140f, GetComponent<Camera> ().fieldOfView);
	}
	
	/// <summary>
	/// viewRotation.x is an orbit angle in radians, turned into a unit direction. viewRotation.y is
	/// the camera height, clamped to 0.15..4.5 and kept at 2 or more while swimming; the clamps are
	/// written back to the static field. Above 1, extra height also pushes the camera out: with y =
	/// 3 and viewDistance 1.5, the orbit distance is 3.5. Street mode ignores the orbit and offsets
	/// along world x by streetVector.
	/// </summary>
	static Vector3 calcDestination(){
		if (ScreenUtil.isInvalidValue ((Vector3)viewRotation)) {
			// Only a warning is logged; the computation goes on with the same values.
			Debug.LogWarning ("input is invalid");
		}
		
		Vector3 destination;
		Vector2 vec = new Vector2 (Mathf.Cos (viewRotation.x) , Mathf.Sin (viewRotation.x));
		if(viewRotation.y < ROTATION_Y_MIN){
			viewRotation.y = ROTATION_Y_MIN;
		}
		
		if(viewRotation.y > ROTATION_Y_MAX){
			viewRotation.y = ROTATION_Y_MAX;
		}
			
		if(Player.myPlayer.isSwimming){
			viewRotation.y = Mathf.Max (viewRotation.y , 2);
		}

		if(! StreetManager.isStreetMode){
			
			if (viewRotation.y < ROTATION_Y_SECOND) {
				destination = Player.myPlayer.transform.position + Player.vecConvert(vec) * viewDistance + Vector3.up * viewRotation.y;
			} else {
				destination = Player.myPlayer.transform.position + Player.vecConvert(vec) * (viewDistance + (viewRotation.y - ROTATION_Y_SECOND)) + Vector3.up * viewRotation.y;
			}
		}else{
			destination = Player.myPlayer.transform.position + new Vector3(1 , 0 , 0) * myCamera.streetVector.x + Vector3.up * myCamera.streetVector.y;
		}
		return destination;
	}
	/// <summary>
	/// Inverts the cos/sin mapping. Acos gives 0..π, and the sign of z picks the half, so (0, 0,
	/// -1) becomes -π/2. The height viewRotation.y is kept.
	/// </summary>
	static void resetRotation (Vector3 VectorRotation){
		Vector3 vec = VectorRotation.normalized;
		float zSign = vec.z > 0 ? 1 : -1;
		float angle = zSign * Mathf.Acos (vec.x);
		viewRotation = new Vector2(angle,viewRotation.y);
	}
	/// <summary>
	/// Puts the orbit angle behind the player by using the player's backward direction.
	/// </summary>
	public static void resetRotation () {
		resetRotation (-Player.myPlayer.transform.forward);
	}

	/// <summary>
	/// Enabling the curves switches Update into baked mode. Each call creates a new pose object:
	/// eat sits 15 units in front of the enemy with its yaw turned to face back along it, goal sits
	/// 10 behind and 0.5 up looking 4 above the enemy, and crawl eat keeps the current position and
	/// looks at the player.
	/// </summary>
	public void BakeCameraPosition (BasicEnemy e, int cameraBakeType){
		if (curves != null) {
			curves.enabled = true;
		}
		bakedTransform = (new GameObject()).transform;
		bakedTransform.name = "BakePosition";
		bakedTime = Time.time;
		if (cameraBakeType == CAMERA_BAKE_TYPE_EAT) {
			bakedTransform.position = e.transform.position + e.transform.forward * 15f;
			bakedTransform.LookAt(Player.myPlayer.transform.position);
			bakedTransform.rotation = Quaternion.Euler(bakedTransform.rotation.eulerAngles.x, e.transform.rotation.eulerAngles.y + 180 , bakedTransform.rotation.eulerAngles.z);
		}else if (cameraBakeType == CAMERA_BAKE_TYPE_GOAL){
			bakedTransform.position = e.transform.position - e.transform.forward * 10f + Vector3.up * 0.5f;
			bakedTransform.LookAt (e.transform.position + Vector3.up * 4f);
		}else if (cameraBakeType == CAMERA_BAKE_TYPE_CRAWL_EAT){
			bakedTransform.position =transform.position;
			bakedTransform.LookAt(Player.myPlayer.transform.position);
		}
		
		
		isCameraBaked = true;
	}
	bool isLookAt;
	GameObject lookingObject;
	/// <summary>
	/// The look-at flag is cleared by a one-second SimpleTimer.
	/// </summary>
	public static void LookAtGameObject (GameObject g) {
		myCamera.isLookAt = true;
		myCamera.lookingObject = g;
		SimpleTimer.setTimer (1f, delegate {
			myCamera.isLookAt = false;
		});
	}
}
