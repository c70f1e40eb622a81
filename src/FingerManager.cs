/*
 * Turns touches into player input: a finger that starts inside the jog pad steers, and any other
 * finger rotates the camera or, on a short tap, fires an anchor at the tapped point. When a mouse
 * click arrives with no touches, it switches to mouse and keyboard input instead. Each role tracks
 * at most one finger id, writing a normalized direction into the static jogVector and an angle
 * into CameraWork.viewRotation. The tapLevel value, changed through SetTapLevel, gates each action
 * through the can* properties. Start must run first, since Update reads the pad objects and pad
 * centre that Start stores.
 */
using UnityEngine;

public class FingerManager : MonoBehaviour {
	// ボタン用のユーザインターフェイス
	private static int LeftFingerId = -100; // leftfinger for joystick
	private static int RightFingerId = -100; // rightfinger for camera
	private GameObject jog; // 移動用ジョイスティック
	private GameObject jog_shadow; // 移動用ホームポジション
	
	public static Vector2 jogVector; // グローバルな移動方向
	/// <summary>
	/// Pad centre in screen-ratio units (x/width, y/height), read from the shadow's UIAnchor; every
	/// touch is converted with ScreenPoint2Ratio before being compared to it.
	/// </summary>
	private Vector2 jog_origin; // 移動ユーザインターフェイスが変動する位置
	
	/// <summary>
	/// While set, Update negates jogVector.y at the end of each frame; see the check at the bottom
	/// of Update.
	/// </summary>
	public static bool isJogReversed = false;
	public static float jogReversedTime = 0;
	public static bool isEditerMode = false;
	
	public static FingerManager manager = null;
	private int EDITER_FINGER_MODE_NONE = 0;
	private int EDITER_FINGER_MODE_LEFT = 1;
	private int EDITER_FINGER_MODE_RIGHT = 2;
	private int editerFingerMode = 0;
	private Vector2 prevScreenPoint;
	private Vector2 prev;
	private float tappedTime;
	/// <summary>
	/// Ratio-unit radius: a press closer than 0.1 to jog_origin grabs the pad, and the knob is
	/// clamped to this radius.
	/// </summary>
	private float PAD_RAD = 0.1f;
	private float TAPPING_INTERVAL = 0.2f;
	private float RIGHTFINGER_X_SPEED = 5.0f;
	private bool canMove{
		get{
			if(tapLevel == TapLevel.ALL 
			|| tapLevel == TapLevel.PAD 
			|| tapLevel == TapLevel.WITHOUT_ACTION
			|| tapLevel == TapLevel.WITHOUT_FOCUS){
				return true;
			}else{
				return false;
			}
		}
	}
	
	private bool canAnchoring{
		get{
			if(tapLevel == TapLevel.ALL 
			|| tapLevel == TapLevel.ANCHOR
			|| tapLevel == TapLevel.WITHOUT_ACTION
			|| tapLevel == TapLevel.WITHOUT_FOCUS){
				return true;
			}else{
				return false;
			}
		}
	}
	
	/// <summary>
	/// canAction is true only for ALL and ACTION; canFocus, canAttack and canRotate build on it, so
	/// ALL enables every action and NOTHING enables none.
	/// </summary>
	private bool canAction{
		get{
			if(tapLevel == TapLevel.ALL || tapLevel == TapLevel.ACTION){
				return true;
			}else{
				return false;
			}
		}
	}
	private bool canFocus{
		get{
			if(canAction || tapLevel == TapLevel.FOCUS){
				return true;
			}else{
				return false;
			}
		}
	}
	private bool canAttack{
		get{
			if(canAction || tapLevel == TapLevel.ATTACK || tapLevel == TapLevel.WITHOUT_FOCUS){
				return true;
			}else{
				return false;
			}
		}
	}
	private bool canRotate{
		get{
			if(canAction || tapLevel == TapLevel.ROTATION 
			|| tapLevel == TapLevel.WITHOUT_ACTION
			|| tapLevel == TapLevel.WITHOUT_FOCUS){
				return true;
			}else{
				return false;
			}
		}
	}
	
	private AnchorManager anchorManager;
	public static bool isRightFingerUsed = false;
	/// <summary>
	/// Latches true while the player is dragging and a right finger is down; Update clears it when
	/// dragging stops, and OnTapped clears it on a tap.
	/// </summary>
	public static bool isRightFingerUsedInThisFly = false;
	public static bool isAnchorEnabled = true;
	private AttackListener attackListener;
	private VoidLambda dodgeListener;
	// Use this for initialization
	void Start () {
		// Static fields keep their values between instances, so they are reset here as well as the
		// per-instance state.
		manager = this;
		
		jog = GameObject.Find("jog");
		jog_shadow = GameObject.Find("jog_shadow");
		
		ScreenUtil.sizeAdjust(jog);
		ScreenUtil.sizeAdjust(jog_shadow);
		
		jogVector = Vector2.zero;
		LeftFingerId = RightFingerId = -100;
		jog_origin = jog_shadow.GetComponent<UIAnchor>().relativeOffset;
		prevScreenPoint = Vector2.zero;
		isAnchorEnabled = true;
		isJogReversed = false;
		tapLevel = TapLevel.ALL;
		
		attackListener = null;
		dodgeListener = null;
	}
	
	// Update is called once per frame
	void Update () {
		// Input is ignored until a player exists, so finger roles stay unassigned.
		if(Player.myPlayer == null){return;}
		isRightFingerUsed = !(RightFingerId == -100);
		isRightFingerUsedInThisFly =  isRightFingerUsed || isRightFingerUsedInThisFly;
		if(!Player.myPlayer.isDragging){
			isRightFingerUsedInThisFly = false;
		}
		if(anchorManager == null){
			anchorManager = Player.myPlayer.anchorManager;
		}
		// The first mouse press with no touches moves input to the mouse/keyboard branch; this
		// class never clears the flag again.
		if(isEditerMode == false && Input.touchCount == 0){
			if(Input.GetMouseButtonDown (0)){
				isEditerMode = true;
			}
		}
		if(isEditerMode == false){
			// A began touch inside the pad takes the free left role; any other began touch takes
			// the free right role only if anchoring or rotation is allowed, and it records the
			// start point, camera rotation and time that the tap and drag logic use.
			for(int i = 0; i < Input.touchCount; i++){
				Touch t = Input.GetTouch(i);
				// 新規タッチ
				if(t.phase == TouchPhase.Began){
					// isTouchedInJog
					bool isTouchedInJog = Vector2.Distance(ScreenPoint2Ratio(t.position), jog_origin) < PAD_RAD;
					if(isTouchedInJog && canMove){
						if(LeftFingerId == -100){
							LeftFingerId = t.fingerId;
						}
					}else{
						if((canAnchoring || canRotate) && RightFingerId == -100){
							prevScreenPoint = t.position;
							prev = CameraWork.viewRotation;
							tappedTime = Time.time;
							if(RightFingerId == -100){
								RightFingerId = t.fingerId;
							}
						}
					}
				}
				// タッチ終了
				else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
					if(t.fingerId == RightFingerId){
						// A right-finger release counts as a tap if it ends within 0.2 s and less
						// than 0.1 of the screen from where it started; on 1920x1080, a 100 px
						// horizontal slide is 0.052, so it still taps.
						if(Time.time - tappedTime < TAPPING_INTERVAL){
							Vector2 diff = (ScreenPoint2Ratio(t.position) - ScreenPoint2Ratio(prevScreenPoint));
							if(diff.magnitude < 0.1f){
								OnTapped(t.position);
							}
						}
						RightFingerId = -100;
					}
					if(t.fingerId == LeftFingerId){
						// Releasing the pad while dragging releases every anchor before the knob
						// is recentred.
						if(Player.myPlayer.isDragging){
							anchorManager.ApartAll();
						}
						
						isJogReversed = false;
						// スライドパッドの中央に戻す
						jogVector = Vector2.zero;
						jog.GetComponent<UIAnchor>().relativeOffset = jog_origin;
						LeftFingerId = -100;
					}
				}
				//キャラ移動不能な間はカメラの操作だけを許可する
				if(!canMove){
					isJogReversed = false;
					// スライドパッドの中央に戻す
					jogVector = Vector2.zero;
					jog.GetComponent<UIAnchor>().relativeOffset = jog_origin;
					LeftFingerId = -100;
				}
				if(t.fingerId == LeftFingerId){
					//まずタッチした場所を-PAD_RAD～PAD_RADの正規化した値に	
					jogVector = ScreenPoint2Ratio(t.position) - jog_origin;
					if(jogVector.magnitude > PAD_RAD){
						jogVector = jogVector / jogVector.magnitude * PAD_RAD;
					}
					
					jog.GetComponent<UIAnchor>().relativeOffset = jogVector + jog_origin;
					jogVector /= PAD_RAD;
				}
				
				if(t.fingerId == RightFingerId && t.phase == TouchPhase.Moved){
					if(canRotate || canAnchoring){
						int rev = (CameraWork.isNormalRotate)? -1: 1;
						// Rotation is measured from where the touch began, not from the last
						// frame, and added to the rotation saved then; a half-width drag gives an
						// x change of 2.5, negated when isNormalRotate is true.
						Vector2 rotVec = new Vector2((t.position.x - prevScreenPoint.x ) / Screen.width * RIGHTFINGER_X_SPEED * rev, -(t.position.y - prevScreenPoint.y ) / Screen.height * 2.3f);
						if(canRotate){
							CameraWork.viewRotation = prev + rotVec;
						}
					}
				}
			}
		}else{
			
			
			if(Input.GetKeyDown("s")){
				Player.myPlayer.useSkill();
			}
			if(Input.GetKeyDown("a")){
				OnAttackPress();
				FlagTimer.Set(() => Input.GetKeyUp("a"), OnAttackRelease);
			}
			if(Input.GetKeyDown("c")){
				OnResetRotationPress();
				SimpleTimer.setTimer(0.05f, OnResetRotationRelease);
			}
			
			// Chooses the mouse role the same way as a began touch; the drag start point is
			// captured later, on the first right-mode frame.
			if(Input.GetMouseButtonDown (0)){
				// isTouchedInJog
				bool isTouchedInJog = Vector2.Distance(ScreenPoint2Ratio(Input.mousePosition), jog_origin) < PAD_RAD;
				if(isTouchedInJog && canMove){
					editerFingerMode = EDITER_FINGER_MODE_LEFT;
				}else{
					if(canAnchoring || canRotate){
						tappedTime = Time.time;
						editerFingerMode = EDITER_FINGER_MODE_RIGHT;
					}
				}
			}
			if(Input.GetMouseButtonUp(0)){
				// Unlike the touch path, a mouse tap also needs canAnchoring.
				if(Time.time - tappedTime < TAPPING_INTERVAL && canAnchoring){
					Vector2 diff = (ScreenPoint2Ratio(Input.mousePosition) - ScreenPoint2Ratio(prevScreenPoint));
					if(diff.magnitude < 0.1f){
						OnTapped(Input.mousePosition);
					}
				}
				if(Player.myPlayer.isDragging && canAnchoring){
					anchorManager.ApartAll();
				}
				
				isJogReversed = false;
				editerFingerMode = EDITER_FINGER_MODE_NONE;
				// スライドパッドの中央に戻す
				jogVector = Vector2.zero;
				jog.GetComponent<UIAnchor>().relativeOffset = jog_origin;
				// Zero marks the drag start as unset for the right-mode check below.
				prevScreenPoint = Vector3.zero;
			}
			//キャラ移動不能な間はカメラの操作だけを許可する
			if(!canMove){
				isJogReversed = false;
				// スライドパッドの中央に戻す
				jogVector = Vector2.zero;
				jog.GetComponent<UIAnchor>().relativeOffset = jog_origin;
				if(editerFingerMode == EDITER_FINGER_MODE_LEFT){
					editerFingerMode = EDITER_FINGER_MODE_NONE;
				}
			}
			if(editerFingerMode == EDITER_FINGER_MODE_LEFT){
				//まずタッチした場所を-PAD_RAD～PAD_RADの正規化した値に	
				jogVector = ScreenPoint2Ratio(Input.mousePosition) - jog_origin;
				if(jogVector.magnitude > PAD_RAD){
					jogVector = jogVector / jogVector.magnitude * PAD_RAD;
				}
				
				jog.GetComponent<UIAnchor>().relativeOffset = jogVector + jog_origin;
				jogVector /= PAD_RAD;
			}
			if(editerFingerMode == EDITER_FINGER_MODE_RIGHT){
				if(canRotate || canAnchoring){
					// A near-zero start point means unset, so the first frame only records the
					// start point and current rotation; later frames rotate relative to them.
					if(prevScreenPoint.magnitude < 0.01f){
						prevScreenPoint = Input.mousePosition;
						prev = CameraWork.viewRotation;
					}else{
						int rev = (CameraWork.isNormalRotate)? -1: 1;
						Vector2 rotVec = new Vector2((Input.mousePosition.x - prevScreenPoint.x ) / Screen.width * RIGHTFINGER_X_SPEED * rev, -(Input.mousePosition.y - prevScreenPoint.y ) / Screen.height * 2.3f);
						if(canRotate){
							CameraWork.viewRotation = prev + rotVec;
						}
					}
				}
			}
		}
		// The flag clears on the first frame whose y is already negative, and that frame is still
		// flipped: (0,-0.5) ends as (0,0.5).
		if(isJogReversed){
			if(jogVector.y < 0){
				isJogReversed = false;
			}
			jogVector = new Vector2(jogVector.x, -jogVector.y);
		}
	}
	
	/// <summary>
	/// Taps in the lower-right screen area are ignored (x&gt;0.6 with y&lt;0.3, or x&gt;0.8 with
	/// y&lt;0.5; ratio y grows upward). A hit on an object tagged Anchorable, within anchorRange
	/// but never less than 10 units, shoots an anchor; without fuel, it sets unableShooting for 0.1
	/// s instead.
	/// </summary>
	public void OnTapped(Vector2 screenPoint){
		Vector2 size = ScreenPoint2Ratio(screenPoint);
		if((size.x > 0.6f && size.y < 0.3f) || (size.x > 0.8f && size.y < 0.5f)){
			return;
		}
		if(!isAnchorEnabled){
			return;
		}
	
		isRightFingerUsedInThisFly = false;
		
		Ray ray = Camera.main.ScreenPointToRay (screenPoint);
		RaycastHit hit;
		float range = Player.myPlayer.param.anchorRange;
		if(Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Max(range, 10.0f))){
			if(hit.collider.gameObject.tag.Contains("Anchorable")){
				if(FuelManager.isVMGAvailable){
					Player.myPlayer.shootTo(hit.point, hit.collider.gameObject.transform);
				}else{
					Player.myPlayer.unableShooting = true;
					SimpleTimer.OnTimeIsComing f = () => {
						Player.myPlayer.unableShooting = false; 
					};
					SimpleTimer.setTimer(0.1f, f);
				}
			}
		}
	}
	/// <summary>
	/// (960,540) on a 1920x1080 screen gives (0.5,0.5).
	/// </summary>
	public static Vector2 ScreenPoint2Ratio(Vector2 vec){
		return new Vector2(vec.x / Screen.width, vec.y / Screen.height);
	}
	
	/// <summary>
	/// Blocked by tapLevel before anything runs; both listeners, if set, are called before the
	/// player's own attack.
	/// </summary>
	private void OnAttackPress(){
		if(!canAttack){
			return;
		}
		if(attackListener != null){
			attackListener();
		}
		if(dodgeListener != null){
			dodgeListener();
		}
		Player.myPlayer.AttackPress();
	}
	
	private void OnAttackRelease(){
		if(HorseScript.myHorse != null && HorseScript.myHorse.isDrift){
			HorseScript.myHorse.EndDrift();
		}
		Player.myPlayer.anim.SetBool("isKeirei", false);
	}
	
	/// <summary>
	/// Toggles the lock: with no target it searches, otherwise it clears the target. If no target
	/// remains afterward, because it was cleared or the search found none, the camera rotation is
	/// reset.
	/// </summary>
	private void OnResetRotationPress(){
		if(!canFocus){
			return;
		}
		isJogReversed = false;
		if(CameraWork.autolockTarget == null){
			autoLock();
		}else{
			CameraWork.autolockTarget = null;
		}
		if(CameraWork.autolockTarget == null){
			CameraWork.resetRotation();
		}
	}
	
	private void autoLock(){
		BasicEnemy target = OnlineManager.isMMOMode ? _autoLockMMO() : _autoLock();
		if(target != null){
			if(GameManager.manager.isTutorial){
				TutorialPointerManager.manager.tutorialListener("kyojin_lock");
			}
			CameraWork.autolockTarget = target;
		}
	}
	
	/// <summary>
	/// Keeps living enemies whose next weak point is within AUTOLOCK_DISTANCE of a point 1.5 units
	/// above the player, and returns the one nearest to that point.
	/// </summary>
	private BasicEnemy _autoLock(){
		BasicEnemy nearest = null;
		if(EnemyManager.enemies == null){
			Debug.LogWarning("[autoLock] There is no kyojins");
			return null;
		}
		foreach(BasicEnemy enemy in EnemyManager.enemies){
			if(enemy.isDead){
				continue;
			}
			Transform weakPoint = enemy.getNextWeakPoint().transform;
			Vector3 origin = Player.myPlayer.transform.position + Vector3.up * 1.5f;
			Vector3 dir = weakPoint.position - origin;
			RaycastHit hit;
			// The ray must first hit an object whose name contains "marker", so blocked weak points
			// are skipped.
			if(Vector3.Distance(origin, weakPoint.position) < CameraWork.AUTOLOCK_DISTANCE
			&& Physics.Raycast(origin, dir, out hit, Mathf.Infinity)
			&& hit.collider.gameObject.name.Contains("marker")){
				if(nearest == null){
					nearest = enemy;
				}else if(Vector3.Distance(nearest.getNextWeakPoint().transform.position, origin) > dir.magnitude){
					nearest = enemy;
				}
			}
		}
		return nearest;
	}
	
	private BasicEnemy _autoLockMMO(){
		BasicEnemy target = null;
		if(EnemyManager.enemies == null){
			Debug.LogWarning("[autoLock] There is no kyojins");
			return null;
		}
		// Candidates are living enemies within 60 degrees of either the camera's or the player's
		// forward direction, both taken through ScreenUtil.ConvertVec, and closer to the camera
		// than twice AUTOLOCK_DISTANCE; the nearest to the camera wins.
		System.Func<BasicEnemy, float> distance = (BasicEnemy b) => {
			return (Camera.main.transform.position - b.transform.position).magnitude;
		};
		ListX<BasicEnemy> candidates = EnemyManager.enemies.Filter((BasicEnemy e) => {
			Vector2 toEnemy = ScreenUtil.ConvertVec(e.transform.position - Camera.main.transform.position);
			return !e.isDead
				&& (Vector2.Angle(ScreenUtil.ConvertVec(Camera.main.transform.forward), toEnemy) < 60.0f
					|| Vector2.Angle(ScreenUtil.ConvertVec(Player.myPlayer.transform.forward), toEnemy) < 60.0f)
				&& distance(e) < 2.0f * CameraWork.AUTOLOCK_DISTANCE;
		});
		if(candidates.Count > 0){
			// The difference is cast to int, so distances less than 1 apart compare equal: 3.4
			// against 3.9 gives (int)(-0.5) = 0.
			candidates.Sort((BasicEnemy a, BasicEnemy b) => (int)(distance(a) - distance(b)));
			target = candidates[0];
		}else{
			target = null;
		}
		return target;
	}
	
	private void OnResetRotationRelease(){
	}
	
	/// <summary>
	/// Update reads the new level on its next frame; removing move permission recentres the pad on
	/// the next touch or mouse pass.
	/// </summary>
	public void SetTapLevel(TapLevel taplv){
		tapLevel = taplv;
	}
	public TapLevel GetTapLevel(){
		return tapLevel;
	}
	public void SetAttackListener(AttackListener l){
		attackListener = l;
	}
	public void RemoveAttackListener(){
		attackListener = null;
	}
	public void SetDodgeListener(VoidLambda l){
		dodgeListener = l;
	}
	public void RemoveDodgeListener(){
		dodgeListener = null;
	}
	public bool IsDodgeListenerAvailable(){
		if(dodgeListener == null){
			return false;
		}
		return true;
	}
	
	public delegate void VoidLambda(); 
	public delegate void AttackListener();
	public enum TapLevel {ALL, NOTHING, PAD, ANCHOR, ACTION, FOCUS, ATTACK, ROTATION, WITHOUT_ACTION, WITHOUT_FOCUS};
	private TapLevel tapLevel = TapLevel.ALL; 
}
