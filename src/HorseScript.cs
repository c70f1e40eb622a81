/*
 * Drives one horse. The locally owned horse reads its animator each frame to start looping hoof
 * sounds, keeps the rider on the saddle, drains or refills stamina from the jog stick, coasts and
 * snaps to the ground when riderless, and publishes its animation index and tilt through a
 * HorseState. A horse owned by another client replays that HorseState instead and moves along a
 * velocity estimated from network samples. calcRotation and calcPower turn the stick into a
 * steering direction and a force, and GetGroundLevel finds terrain height by raycast. RideOn and
 * RideOff move the Player under the saddle and back, while the grab, hit and death paths end in an
 * RPC and a destroy message.
 */
using UnityEngine;
using GAuth;
using static GAuth.Client;

public class HorseScript : MMOSync {
	public const float ACCELL_POWER = 1.0f;

	public const float DRIFT_ROTATION_DISABLE_TIME = 1.0f;

	//ドリフト用
	public bool isDrift = false;
	public bool isRightDrift = false;
	public float driftStartTime = 0f;
	public float driftEndTime = 0f;
	public Vector3 driftStartForward = Vector3.zero;

	//ドリフト用
	const float NORMAL_EMMITION_RATE = 4.0f;
	const float BRAKE_EMMITION_RATE = 10.0f;

	//馬呼び出してる
	private bool isCalledByPlayer;
	private float calledTime;

	/// <summary>
	/// Set in Start only on the locally owned horse, so other code can reach the player's own
	/// horse.
	/// </summary>
	public static HorseScript myHorse;

	//自分が乗っているPlayer
	public Player rider;
	//キャラの位置
	public Transform charapos;
	//馬のアニメーション
	public Animator anim;
	//馬の状態（HorseState）
	public HorseState state;
	//この馬のパラメータ
	public HorseData param;
	//走れないかどうか
	private bool disabledRunning;

	//前回通信時刻
	private float lastTime = 0f;
	/// <summary>
	/// Last position received from the network. It starts at the spawn point so the first sample
	/// has a base for its velocity.
	/// </summary>
	private Vector3 latestCorrectPos = Vector3.zero;
	/// <summary>
	/// Velocity in units per second, set by OnSerialized and applied every frame to a horse owned
	/// by another client.
	/// </summary>
	private Vector3 lastMovement = Vector3.zero;

	//このHorseがあなたのものかどうか
	private bool isMe = false;

	//歩くときの音を鳴らすための変数
	private SoundSync sound;
	private bool isWalking;
	private bool isRunning;
    private bool isTrotting;
	private bool isInSky;
	private bool isSwimming;
	private bool isBrakeOrDrifting;

	//スタミナ用
	public float STAMINA_TIME_RESTORE { get { return STAMINA_TIME_CONSUME / param.stamina_restore_ratio; } }
	/// <summary>
	/// Time scale in seconds for calcStamina. For param.stamina 50 it is 60*50/100 + 10 = 40, and
	/// with stamina_restore_ratio 2 the restore time above is 20.
	/// </summary>
	public float STAMINA_TIME_CONSUME { get { return 60.0f * param.stamina / 100.0f + BRAKE_EMMITION_RATE; } }

	public float staminaLeft = 1.0f;
	public string debug_State;
	private Vector3 tempPrevOnGroundPosition;
	public Vector3 prevOnGroundPosition;

	//補正用
	public float nowAngle;
	public float velocity;

	private bool isGrabbed;
	public BasicEnemy grabbingEnemy;
	public GameObject bloodEffect;
	private ParticleSystem dust;

	/// <summary>
	/// A call is accepted only while no call is pending and the horse is more than 20 units away,
	/// the same distance at which Update ends a call.
	/// </summary>
	public bool canCallNow {
		get {
			return !isCalledByPlayer && (Player.myPlayer.transform.position - transform.position).magnitude > 20;
		}
	}

	/// <summary>
	/// Riding needs the local player within 2 units, no current rider, and a horse owned by this
	/// client.
	/// </summary>
	public bool canRideNow {
		get {
			return (transform.position - Player.myPlayer.transform.position).magnitude < 2 && rider == null && isMe;
		}
	}

	public bool haveEnoughStamina {
		get {
			return staminaLeft > 0 && !disabledRunning;
		}
	}

	// Use this for initialization
	void Start () {
		param = GuildAccount.Me.myHorse;

		staminaLeft = 1.0f;
		disabledRunning = false;

		sound = SoundSync.AttachSoundSync(gameObject,"Outdoor/Sounds/");
		sound.Register("horse_neigh");
		sound.Register("horse_run");
		sound.Register("horse_trot");
		sound.Register("horse_land");
		sound.Register("horse_walk");
        sound.Register("horse_walk_water");
        sound.Register("horse_run_water");
        sound.Register("horse_trot_water");
		sound.Register("spark");
		sound.Register("horse_scream");
		
		charapos = Player.findObject(transform, "Horse_saddle").transform;
		anim = GetComponent<Animator>();

		// In MMO mode, ownership comes from the networked object; offline, every horse counts as
		// this client's.
		if(OnlineManager.isMMOMode) {
			isMe = GetComponent<MMOObject>().isMine;
		} else {
			isMe = true;
		}
		latestCorrectPos = transform.position;

		anim.SetBool("isMe", isMe);

		// Half a second after spawning, the horse is dropped onto the height found by
		// GetGroundLevel.
		SimpleTimer.setTimer(0.5f,() => {
			transform.position = new Vector3(transform.position.x,GetGroundLevel(transform.position),transform.position.z);
		});

		anim.SetBool("isKinematic",true);

		RaderManager.manager.addTarget(gameObject, isMe ? Color.magenta : Color.gray, 30);

		// Once a second, while the local player rides on dry ground, records the point under the
		// horse at the player's ground level. An exception logs a warning and ends the loop by
		// returning false.
		CyclicTimer.WhileAsync(() => {
			try {
				if(!Player.myPlayer.isSwimming && Player.myPlayer.isOnGround && Player.myPlayer.isHorseRide) {
					tempPrevOnGroundPosition = transform.position.ChangeY(Player.myPlayer.groundLevel);
					prevOnGroundPosition = tempPrevOnGroundPosition;
				}

				return true;
			} catch {
				Debug.LogWarning("[HorseScript] horse is missing.");
			}

			return false;
		}, 1f);

		// Polls every frame until a HorseState exists, which SendSerialize or OnSerialized
		// creates, then applies the coat material once and stops.
		CyclicTimer.WhileAsync(() => {
			if(state != null) {
				Initialize();
				return false;
			}
			return true;
		}, 0f);

		// The dust particles are kept only on the owned horse, and only the owned branch of Update
		// touches them.
		if(isMe) {
			myHorse = this;
			dust = transform.Find("Dust").GetComponent<ParticleSystem>();
			dust.emissionRate = 0.0f;
		} else {
			Destroy(transform.Find("Dust").gameObject);
		}
	}

	public void Initialize() {
		// The material is picked by horseType from the state, so Initialize needs state to be set
		// first.
		transform.FindChild("horse").gameObject.renderer.material = (Material)Resources.Load ("Outdoor/Horse/material_" + state.horseType);
		Debug.Log ("[HorseScript] horse initialized.");
	}

	// Update is called once per frame
	void Update () {
		if(isMe) {
			// 馬呼び出しているときの回転挙動
			if(isCalledByPlayer && Time.time - calledTime > 1.5) {
				Vector3 dif = (Player.myPlayer.transform.position - transform.position).ToFlatVector3();

				if(dif.magnitude < 20) {
					isCalledByPlayer = false;
					anim.SetFloat("speed", BRAKE_EMMITION_RATE);
				} else {
					anim.SetFloat("speed", 20f);
				}

				transform.LookAt(dif + transform.position);
			}

			// Each flag is compared with its value from the previous frame, so a looping sound
			// starts only when a gait begins or the rider enters or leaves water. The stored flags
			// are refreshed further down.
			bool isBreaking = ScreenUtil.stateEquals(anim, "horse_brake") || ScreenUtil.stateEquals(anim, "horse_drift");
			bool isWalkingChecked = ScreenUtil.stateEquals(anim,"horse_walk");
			bool isRunningChecked = ScreenUtil.stateEquals(anim,"horse_run");
			bool isInSkyChecked = ScreenUtil.stateEquals(anim,"horse_in_sky");
            bool isTrottingChecked = ScreenUtil.stateEquals(anim, "horse_trot");
            bool isSwimmingUpdated = false;

			if(rider != null) {
				isSwimmingUpdated = rider.isSwimming;
			}

			if(isWalkingChecked != isWalking || isSwimmingUpdated != isSwimming) {
				if(isWalkingChecked) {
					if(isSwimmingUpdated) {
						sound.Play("horse_walk_water", true);
					} else {
						sound.Play("horse_walk", true);
					}
				}
			}

			if(isRunningChecked != isRunning || isSwimmingUpdated != isSwimming) {
				if(isRunningChecked) {
					if(isSwimmingUpdated) {
						sound.Play("horse_run_water", true);
					} else {
						sound.Play("horse_run", true);
					}
				}
			}

            if (isTrottingChecked != isTrotting || isSwimmingUpdated != isSwimming) {
                if (isTrottingChecked) {
                    if(isSwimmingUpdated) {
                        sound.Play("horse_trot_water", true);
                    } else {
                        sound.Play("horse_trot", true);
                    }
                }
            }

			if(isBreaking != isBrakeOrDrifting) {
				if (isBreaking) {
                    sound.Play("spark", true);
                }
			}

            // The looping sound is stopped only on the frame the horse leaves every moving or
            // braking state.
            if (!isRunningChecked && !isWalkingChecked && !isTrottingChecked && !isBreaking) {
            	if(isWalking || isRunning || isTrotting || isBrakeOrDrifting) {
            		sound.StopBGM();
            	}
            }

			// The landing sound plays once, on the frame the in-sky state ends.
			if(isInSkyChecked != isInSky) {
				if (!isInSkyChecked) {
					sound.Play("horse_land",false);
				}
			}

			isWalking = isWalkingChecked;
			isRunning = isRunningChecked;
            isTrotting = isTrottingChecked;
			isInSky = isInSkyChecked;
			isSwimming = isSwimmingUpdated;
			isBrakeOrDrifting = isBreaking;

			if(rider != null) {
				if(rider.isOnGround) {
					if(isRunningChecked) {
						// While running on ground, the height bobs between the ground and 0.5
						// above it; |sin(6t)| repeats every π/6 ≈ 0.52 seconds.
						transform.position = new Vector3(transform.position.x,rider.groundLevel + Mathf.Abs(Mathf.Sin(Time.time * 6)) * 0.5f,transform.position.z);
					}
				}
				// A dragged or grabbed rider is dismounted where they stand, and the rest of this
				// frame, including dust and state publishing, is skipped.
				if(rider.isDragging || rider.isGrabbed) {
					RideOff(rider,true);
					return;
				}

				// The rider is re-pinned every frame to a fixed pose under the saddle.
				rider.transform.localRotation = Quaternion.Euler(90,0,0);
				rider.transform.localPosition = new Vector3(0,0,-0.59f);

				// When stamina is nearly empty, running is disabled for 2 seconds with a neigh.
				// The flag keeps the timer from being restarted every frame, and haveEnoughStamina
				// reads it.
				if(staminaLeft < 0.01f) {
					if(!disabledRunning) {
						sound.Play("horse_neigh",false);
						disabledRunning = true;
						SimpleTimer.setTimer(2f,() => {
							disabledRunning = false;
						});
					}
				}

				// Stamina is clamped to 0..1. For example, stamina 0.5 with a rate of -0.01 per
				// second and a delta of 0.02 gives 0.4998.
				staminaLeft = Mathf.Min(1,Mathf.Max(0, staminaLeft + calcStamina(FingerManager.jogVector) * Time.deltaTime));
			} else {
				// Without a rider, calcStamina gets a zero stick, so stamina always refills at
				// 1/STAMINA_TIME_RESTORE per second.
				staminaLeft = Mathf.Min(1,Mathf.Max(0, staminaLeft + calcStamina() * Time.deltaTime));
				anim.SetBool("isOnGround", true);
				nowAngle = 0f;
				
				//惰性
				if(isWalking || isRunning || isTrotting) {
					// Coasting moves the horse along its forward at the animator speed, which
					// decays exponentially at accel/speed*0.5 per second. With accel 50 and speed
					// 100 that rate is 0.25, so speed 10 first falls by about 2.5 per second.
					float currentVelocity = anim.GetFloat("speed");
					transform.position += transform.forward * currentVelocity * Time.deltaTime;
					anim.SetFloat("speed",currentVelocity - Time.deltaTime * ((float)param.accel / (float)param.speed) * 0.5f * currentVelocity);
				}

				//プレイヤーが消えたときの処理
				//地面から浮くため
				if(!isGrabbed) {
					// A riderless horse is snapped to the ground each frame unless an enemy holds
					// it.
					transform.position = transform.position.ChangeY(GetGroundLevel(transform.position));
				}

				if(isGrabbed) {
					// While grabbed, the horse follows the enemy's hand marker, shifted one unit
					// down along its own up axis.
					transform.position = grabbingEnemy.handMarker.transform.position;
					transform.rotation = grabbingEnemy.handMarker.transform.rotation;
					transform.position -= transform.up;
				}

			}

			// Dust shows only while braking or drifting with a rider; running and every other case
			// leave the rate at zero.
			float emmissionRate = 0.0f;

			if(rider != null) {
				if(isRunning) {
					emmissionRate = 0.0f;
				} else if(isBrakeOrDrifting) {
					emmissionRate = BRAKE_EMMITION_RATE;
				}
			}
		
			dust.emissionRate = emmissionRate;


			// Publishes the current animation index and steering angle for SendSerialize. Before
			// state exists, the exception is caught and only logged.
			if(OnlineManager.isMMOMode) {
				try {
					state.setAnimType(anim);
					state.tilt = nowAngle;
				} catch {
					Debug.LogWarning("[HorseScript] Horse State is not ready.");
				}
			}
		} else {
			try {
				// Replays the owner's animation: the Change trigger fires only when the animator
				// is not already in the named state.
				if(!ScreenUtil.stateEquals(anim,state.animNames[state.animType])) {
					anim.SetTrigger("Change");
				}
				anim.SetInteger("num",state.animType);

				// Moves by the velocity estimated in OnSerialized, extrapolating between network
				// samples.
				transform.localPosition += lastMovement * Time.deltaTime;
			} catch (System.Exception) {}
		}

		try {
			Vector3 euler = transform.rotation.eulerAngles;
			// Pitch is cleared and roll is set to 30% of the tilt, so a steering angle of 45 rolls
			// the horse by -13.5 degrees.
			transform.rotation = Quaternion.Euler(0,euler.y,-state.tilt * 0.3f);
			debug_State = state.ToString();
		} catch {
			Debug.LogWarning("[HorseScript] Horse State is not ready.");
		}
	}

	/// <summary>
	/// Pulling the stick down past -0.8, or leaving it idle, refills at the restore rate. Otherwise
	/// stick strength above stamina_offset drains and strength below it refills, both scaled by
	/// STAMINA_TIME_CONSUME. With offset 0.5 and a consume time of 40, magnitude 0.9 gives -0.01
	/// per second and magnitude 0.3 gives +0.005.
	/// </summary>
	public float calcStamina(Vector2 jogVecter = default(Vector2)) {
		if(jogVecter.y < -0.8 || jogVecter.magnitude < 0.01f) {
			return 1f / STAMINA_TIME_RESTORE;
		}
		float offset = param.stamina_offset;

		if(jogVecter.magnitude > offset) {
			//消費
			return -1f / STAMINA_TIME_CONSUME * (jogVecter.magnitude - offset);
		} else {
			//回復
			return 1f / STAMINA_TIME_CONSUME * (offset - jogVecter.magnitude);
		}
	}
	
	
	/// <summary>
	/// Zeroes speed on both sides, parents the player to the saddle with its collider off, links
	/// player and horse, and freezes the player. After one second it polls each frame and unfreezes
	/// the player once the animator has left horse_up, the animation 5 started here.
	/// </summary>
	public void RideOn(Player p) {
		sound.Play("horse_neigh", false);
		anim.SetFloat("speed", 0f);
		velocity = 0;
		p.velocity = Vector3.zero;
		p.transform.parent = charapos;
		p.gameObject.GetComponent<BoxCollider>().enabled = false;
		p.setBladeVisiblity(false);

		p.myHorse = this;
	
		if(OnlineManager.isMMOMode) {
			p.state.horse_id = gameObject.GetComponent<MMOObject>().objId;
		}

		rider = p;
		p.isFreeze = true;
		changeAnimation(5);
		p.anim.SetTrigger("HorseRide");
		SimpleTimer.setTimer(1.0f,() => {
			CyclicTimer.WhileAsync(() =>{
				if(!ScreenUtil.stateEquals(anim,"horse_up")) {
					p.isFreeze = false;
					return false;
				}

				return true;
			},0);
		});
	}

	/// <summary>
	/// Reverses RideOn's links. Unless NoChangePosition is set, the player is placed 1 unit along
	/// world +Z at ground height. The horse is then snapped to the ground, and any drift ends,
	/// which also resets the camera.
	/// </summary>
	public void RideOff(Player p,bool NoChangePosition = false) {
		p.setBladeVisiblity(true);
		p.gameObject.GetComponent<BoxCollider>().enabled = true;
		p.transform.parent = transform.parent;
		p.myHorse = null;
		p.state.horse_id = string.Empty;
		rider = null;
		if(!NoChangePosition) {
			Vector3 dismount = transform.position + Vector3.forward * 1.0f;
			p.transform.position = new Vector3(dismount.x, GetGroundLevel(dismount), dismount.z);
		}
		transform.position = new Vector3(transform.position.x, GetGroundLevel(transform.position), transform.position.z);

		if(isDrift) {
			EndDrift();
		}
	}

	/// <summary>
	/// Update acts on the call only after 1.5 seconds have passed.
	/// </summary>
	public void Call() {
		calledTime = Time.time;
		isCalledByPlayer = true;
	}
	
	public void OnClashedIntoTree(Vector3 treePosition) {
		Debug.Log("[HorseScript] OnClashedIntoTree");
		// Pushes the player away from the tree on the flat plane at speed 10.
		Player.myPlayer.velocity = (Player.myPlayer.transform.position - treePosition).ToFlatVector3().normalized * BRAKE_EMMITION_RATE;
		Player.myPlayer.hitEffect(0.7f,true);
	}

	/// <summary>
	/// While isDrift is set, calcRotation steers fully sideways and calcPower cuts drag to a tenth.
	/// </summary>
	public void StartDrift(bool isRight) {
		isDrift = true;
		isRightDrift = isRight;
		driftStartTime = Time.time;
		driftStartForward = transform.forward;

		anim.SetBool("isDrift",true);
	}

	//ドリフト終了
	public void EndDrift() {
		isDrift = false;
		CameraWork.resetRotation();

		anim.SetBool("isDrift",false);
		
		driftEndTime = Time.time;
	}

	//馬掴まれる
	public void onGrabbed(BasicEnemy b) {
		// Only the owning client handles the grab. It dismounts the rider, lets Update follow the
		// enemy's hand, shows a muted blood effect after 0.4 seconds, and has other clients hide
		// their copy through DeathMMO. Death itself waits for onUnGrabbed.
		if(!isMe) {
			return;
		}

		if(rider != null) {
			RideOff(rider);
		}
		isGrabbed = true;
		grabbingEnemy = b;

		SimpleTimer.setTimer(0.4f,() => {
			sound.Play("horse_scream",false);
			
			GameObject obj = (GameObject)Instantiate(bloodEffect,transform.position,transform.rotation);
			obj.GetComponent<AudioSource>().volume = 0.0f;
			obj.transform.parent = transform.parent;
		});

		mmoObject.RPC("DeathMMO", new string[0]);
	}

	//馬離す
	public void onUnGrabbed() {
		// Releasing a grabbed horse kills it.
		if(!isMe) {
			return;
		}

		isGrabbed = false;
		grabbingEnemy = null;

		Death();
	}

	//巨人に攻撃される
	public void onHittenByTitan() {
		if(!isMe) {
			return;
		}
		// The scream and blood come at 0.2 seconds and death at 1.1 seconds, while the RPC to
		// other clients is sent at once.
		SimpleTimer.setTimer(0.2f,() => {
			sound.Play("horse_scream",false);
			
			GameObject obj = (GameObject)Instantiate(bloodEffect,transform.position,transform.rotation);
			obj.transform.parent = transform.parent;
		});

		SimpleTimer.setTimer(1.1f,() => {
			Death();
		});

		mmoObject.RPC("DeathMMO", new string[0]);		
	}

	//死ぬ(RPC)
	public void DeathMMO() {
		// Run on remote copies: spawns a blood effect and hides the horse.
		GameObject obj = (GameObject)Instantiate(bloodEffect,transform.position,transform.rotation);
		gameObject.SetActive(false);
	}

	//死ぬ
	void Death() {
		// Owner only. Shows a system message, reports the death to the server by HTTP POST with
		// the player id and horse type, logging only the result, and sends a destroy for the
		// networked object.
		if(!isMe) {
			return;
		}

		Debug.Log("[HorseScipt] Death");

		OutdoorMessageManager.Add(LanguageManager.getString(337),OutdoorMessageManager.MessageTag.System);

		SimpleHttp.Post("http://api.game.example/horses/" + GuildAccount.PlayerId + "/" + param.type + "/kill",GuildConnecter.AppendToken(null),(string str) => {
			Debug.Log("[HORSE] send kil succeed");
		},(HTTPError err) => {
			Debug.Log("[HORSE] send kill failed:" + err.body);
		});


		MMONetwork.SendDestroy(mmoObject);
	}

	/// <summary>
	/// Sends three strings in the order OnSerialized reads them: position, rotation, then state
	/// text. The first call also creates the HorseState that the Start poll waits for.
	/// </summary>
	public override ListX<string> SendSerialize() {
		if(state == null) {
			state = new HorseState(param.type);
		}
		Vector3 pos = transform.position;
		Quaternion rot = transform.rotation;
		return new ListX<string>(new string[] { ScreenUtil.stringFromVector3(pos), ScreenUtil.stringFromQuaternion(rot), state.ToString() });
	}

	/// <summary>
	/// A HorseState of type 0 is made on the first receipt; Set then overwrites the type from the
	/// message.
	/// </summary>
	public override void OnSerialized(ListX<string> list) {
		if(state == null) {
			state = new HorseState(0);
		}
		Vector3 pos = ScreenUtil.vector3FromString(list[0]);
		Quaternion rot = ScreenUtil.quaternionFromString(list[1]);
		state.Set(list[2]);

		if(ScreenUtil.isInvalidValue(pos) || ScreenUtil.isInvalidValue(rot)) {
			Debug.LogWarning("[Serializee] Invalid Position Value");
			return;
		}

		// Velocity comes from the last two samples over the elapsed time; the first sample is taken
		// from where the horse was made. A zero interval gives invalid values, which are dropped.
		lastMovement = (pos - latestCorrectPos) / (Time.time - lastTime);
		if(ScreenUtil.isInvalidValue(lastMovement)) {
			lastMovement = Vector3.zero;
			return;
		}

		// The horse is placed at the previous sample, not the new one, and Update moves it along
		// lastMovement, so it trails one update behind and nears the new point as the next sample
		// arrives. Samples 0.5 s apart that move 2 units give 4 units per second.
		transform.position = latestCorrectPos;
		transform.rotation = rot;
		lastTime = Time.time;
		latestCorrectPos = pos;
	}

	void changeAnimation(int index) {
		anim.SetInteger("num",index);
		anim.SetTrigger ("Change");
	}

	//回転補正
	public Vector3	calcRotation(Vector2 jogVecter,Vector3 velocity)
	{
		// Returns a local direction to steer toward. A small stick or a speed below 2 goes
		// straight and clears the tilt.
		if(jogVecter.magnitude < 0.01f || velocity.magnitude < 2f) {
			nowAngle = 0.0f; 
			return Vector3.forward;
		}

		if(isDrift) {
			return (isRightDrift ? 1f : -1f) * Vector3.right;
		}

		if(jogVecter.y > -0.8) {
			// A stick pointing down but above -0.8 is mirrored upward, so it still steers forward
			// to the same side. Stick (0.5, 0.5) gives 45 degrees; with steer 50 the angle stays
			// 45 and vec is (0.707, 0.707), and steer 100 doubles it to 90.
			Vector2 realVec = jogVecter.y < 0 ? new Vector2(jogVecter.x, -jogVecter.y) : jogVecter;

			float angle = Vector2.Angle(Vector2.up, realVec) * (jogVecter.x < 0 ? -1 : 1);
			nowAngle = angle;

			angle *= param.steer / 50f;

			float rad = angle / 180 * Mathf.PI;
			Vector2 vec = new Vector2(Mathf.Sin(rad), Mathf.Cos(rad));
			return Player.vecConvert(vec);
		} else {
			nowAngle = 0.0f; 
			return Vector3.forward;
		}
	}

	public Vector3	calcPower(Vector2 jogVecter,Vector3 velocity,Vector3 forward)
	{
		// rate is the stick strength clamped to 0..1, or 0 without stamina. extraSpeed is a drag
		// against velocity. With a unit forward, full stick and no drift, the force balances at
		// velocity = param.speed: speed 100 with accel 50 gives 50 - 0.5*100 = 0.
		float rate = Mathf.Max(Mathf.Min (1f, jogVecter.magnitude),0f) * (haveEnoughStamina ? 1f : 0f);

		Vector3 extraSpeed = -(param.accel * ACCELL_POWER/ param.speed) * velocity * (isDrift ? 0.1f : 1f);
		// Braking applies only the drag, scaled by brake/50 and the stick, so the force points
		// against the current velocity when brake is positive.
		if(jogVecter.y < -0.8) {
			anim.SetBool("isBraking",true);
			return (param.brake / 50.0f) * rate * extraSpeed;
		} else {
			anim.SetBool("isBraking",false);
			return param.accel * ACCELL_POWER * rate * forward + extraSpeed;
		}
	}


	/// <summary>
	/// Casts down from 200 above over 300 units. A hit on an object whose name contains water
	/// triggers a taller cast from 5000 above; a water hit there returns 1.25 below its surface,
	/// and any other hit returns its point. A non-water hit counts only when its tag contains
	/// Terrain; Invisible hits, misses and other objects fall back to the given y.
	/// </summary>
	public static float GetGroundLevel(Vector3 position) {
		RaycastHit hit;
			if(Physics.Raycast(position + 200 * Vector3.up,Vector3.down,out hit, 300)) {
				if(!hit.collider.gameObject.tag.Equals("Invisible")) {
					bool IgnoreFlag = hit.collider.gameObject.name.Contains("water");
					if(IgnoreFlag) {
						if(Physics.Raycast(position + 5000 * Vector3.up,Vector3.down,out hit,5000)) {
							if(hit.collider.gameObject.name.Contains("water")) {
								return hit.point.y - 1.25f;
							} else {
								return hit.point.y;
							}
						}
					} else {
						if(hit.collider.gameObject.tag.Contains("Terrain")) {
							return hit.point.y;
						}
					}
				} else {
					Debug.LogWarning("[HorseScript] cannot figureout ground level.");
				}
			}

		return position.y;
	}
}
