/*
 * Runs one networked player avatar, local or remote, with a hand-written physics model. Start
 * works out from the scene name and the MMOObject or PhotonView whether this avatar is the local
 * one, and for that one calls initialize, which spawns the attachment, blades, device and smoke
 * and caches particle and audio components. Each frame, Update lets the local player integrate
 * velocity in myMove and recompute the context button, while every initialized avatar applies
 * effects and sounds from the shared PlayerState. getRightBottomBtnState stores a button state
 * that AttackPress later acts on. Many actions end later through SimpleTimer, CyclicTimer or
 * FlagTimer callbacks that clear isFreeze and other flags.
 */
using System;
using System.Collections;
using UnityEngine;

public class Player : MonoBehaviour
{
	/// <summary>
	/// Called from Start with the GameObject of each avatar that is not the local player; null
	/// means no listener.
	/// </summary>
	public static OnNewPlayerJoinned onNewPlayerJoinnedDelegate = null;

	public ArrayList PlayerList;
	/// <summary>
	/// Set in Start by the local avatar; jumpAttack, getRightBottomBtnState and the grab timeout
	/// read its position and flags.
	/// </summary>
	public static Player myPlayer;
	public bool isMe;
	public Animator anim;
	public bool isDragging;
	public bool isOnGround;
	public bool isGrabbed;
	public bool isSwimming;
	public bool isInAttackToKyojin;
	public bool isInAttackToKyojinOnGround;
	public bool isInAwake;
	public bool unableShooting;
	/// <summary>
	/// Holds one of the WALL_KICK_PHASE_* values: NONE becomes STOPPING on a wall hit in
	/// OnCollisionEnter, then UPLIFTING after WALL_KICK_STOP_INTERVAL, then NONE again once the
	/// upward speed turns negative.
	/// </summary>
	public int wallkickPhase;
	/// <summary>
	/// Floor height from the latest downward raycast in myMove, lowered by POSTISION_Y_SWIM over
	/// water; the avatar is never left below it.
	/// </summary>
	public float groundLevel;
	/// <summary>
	/// True for 0.2 s after an anchor lands; while set, myMove forces smoke emission to 100.
	/// </summary>
	public bool isSmokeMaxEmitting;

	//=== protected value ===
	protected float wallkickedTime;
	/// <summary>
	/// The wall's contact normal with Y removed; during both wall kick phases the avatar keeps
	/// facing against it.
	/// </summary>
	protected Vector3 wallkickedNormal;
	/// <summary>
	/// Y of the last raycast hit on a Terrain-tagged collider; calcPower measures the anchor uplift
	/// height from it.
	/// </summary>
	public float TerrainHeight;
	//=== const value ===
	public static float POSTISION_Y_HORSE = -0.8025f;
	public static float POSTISION_Y_SWIM = -0.78f;
	public static int WALL_KICK_PHASE_NONE = 0;
	public static int WALL_KICK_PHASE_STOPPING = 1;
	public static int WALL_KICK_PHASE_UPLIFTING = 2;
	public static float TIME_INTERVAL_OF_BOMBE = 3;
	public static float TIME_INTERVAL_OF_BLADE = 3;
	/// <summary>
	/// Wall kicks only start below this height, and the uplift speed is chosen so the rise peaks at
	/// it.
	/// </summary>
	public static float WALL_KICK_MAX_Y = 15;
	public static float WALL_KICK_STOP_INTERVAL = 0.4f;
	public static float ANCHOR_POWER = 0.5f;
	/// <summary>
	/// Anchor pull strength is ANCHOR_POWER_CONSTANT + flySpeed * ANCHOR_POWER; for flySpeed 10
	/// that is 15 + 5 = 20, scaled by the stick's forward amount.
	/// </summary>
	public static float ANCHOR_POWER_CONSTANT = 15;
	public static float ANCHOR_POWER_SIDE_MOVE = 0.72F;
	public static float ANCHOR_UPLIFT_POWER = 30;
	/// <summary>
	/// Anchor uplift fades linearly to zero at this many units above TerrainHeight.
	/// </summary>
	public static float ANCHOR_UPLIFT_Y_POSITION = 60;
	public static float GRAVITY_POWER = 15;
	/// <summary>
	/// Drag is -0.7 * velocity in the air; on the ground calcPower adds three times as much again,
	/// for a total of -2.8 * velocity.
	/// </summary>
	public static float RESISTANCE_POWER = 0.7f;
	/// <summary>
	/// When anchored to an enemy marker, the sideways steering force is scaled by anchor distance /
	/// 100, capped at 1.
	/// </summary>
	public static float ANCHOR_SIDE_MOVE_AFFECT_MAX_DISTANCE = 100.0f;
	public static float ATTACK_VELOCITY = 40.0f;
	/// <summary>
	/// Length of a jump attack in seconds; it also turns elapsed time into the 0..1 value t used by
	/// the arc formula in myMove.
	/// </summary>
	public static float JUMP_ATTACK_TIME = 0.65f;
	public static float RUN_VELOCITY = 0.2f;
	public static float MARKER_OFFSET_Y = 0.1f;
	public static float HORSE_RESISTANCE = 1.0f;
	/// <summary>
	/// The RIGHT_BOTTOM_BTN_* strings are button states and sprite names at once: Update writes the
	/// current one to the sprite, and AttackPress picks its action by it.
	/// </summary>
	public static string RIGHT_BOTTOM_BTN_ATTACK_HEAD = "rbtn_head_attack";
	public static string RIGHT_BOTTOM_BTN_JUMP_ATTACK = "rbtn_jump_attack";
	public static string RIGHT_BOTTOM_BTN_ATTACK_LEG = "rbtn_foot_attack";
	public static string RIGHT_BOTTOM_BTN_BOMBE = "rbtn_bombe";
	public static string RIGHT_BOTTOM_BTN_BLADE = "rbtn_blade_change";
	public static string RIGHT_BOTTOM_BTN_SALUTE = "rbtn_keirei";
	public static string RIGHT_BOTTOM_BTN_ROLLING = "rbtn_rolling";
	public static string RIGHT_BOTTOM_BTN_NONE = "rbtn_none";
	public static string RIGHT_BOTTOM_BTN_HORSE_RIDE_ON = "rbtn_horse_ride_on";
	public static string RIGHT_BOTTOM_BTN_HORSE_RIDE_OFF = "rbtn_horse_ride_off";
	public static string RIGHT_BOTTOM_BTN_HORSE_DRIFT = "rbtn_horse_drift";
	public static string RIGHT_BOTTOM_BTN_HORSE_CALL = "rbtn_horse_call";

	public Vector3 velocity;
	public AnchorManager anchorManager;
	public GameObject effect_fireball;
	protected ParticleSystem spark;
	protected ParticleSystem charge;
	protected BasicSmokeManager smoke;
	public BasicEnemy attackingKyojin;
	public GameObject attackingKyojinMarker;
	public LivePlayerParameter param;
	/// <summary>
	/// Derived only from myHorse, so riding starts and ends with that field.
	/// </summary>
	public bool isHorseRide
	{
		get {
			return myHorse != null;
		}
	}

	private GameObject attachment;

	public GameObject rightBlade;
	public GameObject leftBlade;

	public AudioSource snd_walk_way;
	public AudioSource snd_run_way;
	public AudioSource snd_walk_way_roof;
	public AudioSource snd_run_way_roof;
	public AudioSource snd_swim;
	public GameObject snd_sliding_oneshot;
	public GameObject snd_wallkick_oneshot;
	public GameObject snd_anchor_oneshot;
	public GameObject snd_swing_oneshot;
	public GameObject snd_rolling_oneshot;
	public GameObject snd_powerup_oneshot;
	public GameObject snd_keirei_oneshot;
	public GameObject snd_restore;
	public GameObject snd_eat_oneshot;
	public GameObject snd_blade_change_oneshot;
	public AudioSource snd_wind;
	public AudioSource snd_jet;
	public AudioSource snd_spark;
	public GameObject snd_landing_oneshot;
	public GameObject snd_hitByTitan_oneshot;
	/// <summary>
	/// The delayed playSE() reads this slot when its timer fires, so it plays the clip stored by
	/// the most recent playSE call.
	/// </summary>
	protected GameObject nextPlaySE;
	
	public bool isFreeze;
	public bool isInNoDamageMode;
	/// <summary>
	/// Light intensity that changeLight uses in the normal state, when neither awake nor attacking.
	/// </summary>
	public static float CharacterLightIntensity;

	//=== prehab ===
	public GameObject AttachmentPrehab;
	public GameObject awakePrehab;
	public GameObject awakeCristaPrehab;
	public GameObject twinSmokePrehab;
	public GameObject singleSmokePrehab;

	//=== network ===
	public PlayerState state;
	public int nowAnim;
	public PhotonView photonView;
	public MMOObject mmoObject;
	public BasicEnemy grabbingEnemy;

	public GameObject effect_swim;
	public bool initialized;
	public HorseScript myHorse;
	public Material ghostMaterial;
	/// <summary>
	/// The visual type last applied by turnVisual; Update calls turnVisual only when
	/// state.playerVisualType differs from it.
	/// </summary>
	private int MyVisualType;
	/// <summary>
	/// Maps each child GameObject to the material it had before the ghost visual, so NORMAL can put
	/// it back.
	/// </summary>
	private Hashtable MyMaterials;

	private UISprite RightBottomBtn;
	private UISprite RightBottomBtnSkill;

	public string nowRightBottomBtnStatus;

	private bool isOutdoorLevel;
	private bool isMainLevel;
	private bool isStreetLevel;

	/// <summary>
	/// Counts grabs so that the 8 s timeout started in onPlayerGrabbed only releases the grab it
	/// was started for.
	/// </summary>
	private int grabcount;
	public SoundSync soundSync;
	public string GroundName;
	public GuildAccount.Account playerInfo;
	public PlayerMarker marker;
	public string debug_state;
	private bool isRollingEnabled;
	/// <summary>
	/// Flat offset to the target at the start of a jump attack; myMove uses it for the arc while
	/// isInAttackToKyojinOnGround is set.
	/// </summary>
	private Vector3 AttackOnGroundDistance;
	private float AttackOnGroundStartTime;
	/// <summary>
	/// Starts empty in initialize and is replaced by the download callback, so setBladeVisiblity
	/// can iterate it before the download finishes.
	/// </summary>
	private ListX<Tuple<AssetData, GameObject>> items;
	public float debug_hp;

	void Start ()
	{
		this.isOutdoorLevel = Application.loadedLevelName.StartsWith("outdoor");
		this.isMainLevel = Application.loadedLevelName.StartsWith("Main") || Application.loadedLevelName.StartsWith("outdoor") || Application.loadedLevelName.StartsWith("Customize");
		this.isStreetLevel = Application.loadedLevelName.StartsWith("Street");
		this.isRollingEnabled = true;

		// In MMO mode ownership comes from the MMOObject; otherwise from Photon, where an avatar
		// also counts as local when no room has been joined.
		if (OnlineManager.isMMOMode) {
			this.mmoObject = GetComponent<MMOObject>();
			this.isMe = this.mmoObject.isMine;
		} else {
			this.photonView = GetComponent<PhotonView>();
			this.isMe = this.photonView.isMine || !PhotonNetwork.inRoom ;
		}
		if (isMe) {
			myPlayer = this;
			name = "player";
		} else if (onNewPlayerJoinnedDelegate != null) {
			onNewPlayerJoinnedDelegate(gameObject);
		}
		this.state = new PlayerState();

		if (this.isMe) {
			Debug.Log("[Player] I WAS BORN!");
			// Only the local avatar is initialized here; Update does nothing until initialize has
			// run.
			initialize(PlayerParameters.myParam());

			if (isMainLevel) {
				this.RightBottomBtn = GameObject.Find("r_btn_attack").GetComponent<UISprite>();
				this.RightBottomBtnSkill = GameObject.Find("r_btn_skill").GetComponent<UISprite>();
				EventDelegate.Add(GameObject.Find("r_btn_skill").GetComponent<UIButton>().onClick, useSkill);
			}

			if (param.character.id == 2) {
				SkillManager.manager.value = 1;
			}
			if (isOutdoorLevel) {
				gameObject.AddComponent<PlayerSound>();
			}
		} else if (OnlineManager.isMMOMode) {
			RaderManager.manager.addTarget(gameObject, Color.blue);
		}

		if (isMe) {
			// HPManager.Set takes a fraction of life (see onPlayerDamaged), so 1 shows a full
			// gauge.
			HPManager.Set(1);
			BladeManager.Set(1);
		}
		state.playerVisualType = PlayerState.PLAYER_VISUAL_NORMAL;
		MyVisualType = PlayerState.PLAYER_VISUAL_NORMAL;

		// Outdoor footsteps go through SoundSync clips, and changeSound does nothing in outdoor
		// levels, so the cached walk and run AudioSources stay silent there.
		if (isOutdoorLevel) {
			this.soundSync = SoundSync.AttachSoundSync(gameObject,"Outdoor/Sounds/");
			this.soundSync.Register("walk_sand");
			this.soundSync.Register("run_sand");
			this.soundSync.Register("walk_grass");
			this.soundSync.Register("run_grass");
			this.soundSync.Register("walk_way");
			this.soundSync.Register("run_way");
			this.soundSync.Register("walk_road");
			this.soundSync.Register("run_road");
			this.soundSync.Register("walk_stone");
			this.soundSync.Register("run_stone");
			this.soundSync.Register("swim");
			this.soundSync.Register("whistle");
		}
	}

	public void initialize(PlayerParameters parameter) {
		if (OnlineManager.isMMOMode) {
			Debug.Log("[Player] initialize : " + this.mmoObject.objId);
		} else {
			Debug.Log("[Player] initialize");
		}
		// Wraps the given parameters in a LivePlayerParameter; the rest of the class reads and
		// changes hp, life and attackPoint on this copy.
		this.param = new LivePlayerParameter(parameter);
		this.param.initialize();

		initialized = true;
		GameObject attachment = (GameObject)Instantiate(AttachmentPrehab, transform.position, Quaternion.identity);
		attachment.transform.parent = transform;
		attachment.name = "Attachment";
		this.attachment = attachment;

		// The blade and device prefabs, loaded by name from the parameters, take the place of the
		// pos_blade_l, pos_blade_r and pos_vmg placeholder objects. Each one is parented to its
		// placeholder's parent, and then the placeholder is destroyed. A second initialize would
		// not find the placeholders again, and findObject's null would throw here.
		Transform t = findObject(transform,"pos_blade_l").transform;
		GameObject gas_l = (GameObject)Instantiate(Resources.Load(this.param.blade.prehabName()), t.position, t.transform.rotation);
		gas_l.transform.parent = t.parent;
		leftBlade = gas_l;
		//==============
		Destroy(t.gameObject);
		t = findObject(transform, "pos_blade_r").transform;
		GameObject gas_r = (GameObject)Instantiate(Resources.Load(this.param.blade.prehabName()), t.position, t.transform.rotation);
		gas_r.transform.parent = t.parent;
		rightBlade = gas_r;
		//==============
		Destroy(t.gameObject);
		t = findObject(transform, "pos_vmg").transform;
		GameObject vmg = (GameObject)Instantiate(Resources.Load(this.param.vmg.prehabName()), t.position, t.transform.rotation);
		vmg.transform.parent = t.parent;
		Destroy(t.gameObject);

		//==============
		GameObject[] smk_prehab = {singleSmokePrehab, twinSmokePrehab};

		// smokeType indexes this array: 0 spawns the single smoke prefab and 1 the twin one.
		GameObject smoke = (GameObject)Instantiate(smk_prehab[param.vmg.smokeType], transform.position, Quaternion.identity);
		smoke.transform.parent = vmg.transform;
		this.smoke = smoke.GetComponent<BasicSmokeManager>();

		//==============

		this.anchorManager = findObject(transform, "AnchorManager").GetComponent<AnchorManager>();
		this.anchorManager.setUpAnchorManager(this);
		this.isInAwake = false;
		this.wallkickPhase = WALL_KICK_PHASE_NONE;
		this.anim = GetComponent<Animator>();

		this.spark = findObject(transform, "Spark").GetComponent<ParticleSystem>();
		this.charge = findObject(transform, "Charge").GetComponent<ParticleSystem>();
		charge.startColor = param.character.awakeAuraColor;
		this.smoke.setEmitRate(0);
		this.spark.enableEmission = false;
		this.velocity = Vector3.zero;
		this.snd_walk_way = findObject(transform, "snd_walk_way").GetComponent<AudioSource>();
		this.snd_run_way = findObject(transform, "snd_run_way").GetComponent<AudioSource>();
		this.snd_walk_way_roof = findObject(transform, "snd_walk_way_roof").GetComponent<AudioSource>();
		this.snd_run_way_roof = findObject(transform, "snd_run_way_roof").GetComponent<AudioSource>();
		this.snd_wind = findObject(transform, "snd_wind").GetComponent<AudioSource>();
		this.snd_jet = findObject(transform, "snd_jet").GetComponent<AudioSource>();
		this.snd_spark = findObject(transform, "snd_spark").GetComponent<AudioSource>();
		this.snd_swim = findObject(transform, "snd_swim").GetComponent<AudioSource>();
		// The wind and jet loops keep playing at all times; myMove and Update only change their
		// volume.
		snd_wind.volume = 0;
		snd_wind.Play();
		snd_jet.volume = 0;
		snd_jet.Play();
		isFreeze = false;
		charge.enableEmission = false;

		bool isSceneOnRoom = Application.loadedLevelName == "OnlineRoom";
		// Name markers are shown only in MMO mode or in the OnlineRoom scene. The account is
		// fetched asynchronously, so marker stays null, and Update skips it, until the callback
		// runs.
		if (OnlineManager.isMMOMode || isSceneOnRoom)
		{
			GameObject head = Player.findObject(transform, "mixamorig:HeadTop_End");
			if (head == null) {
				Debug.LogWarning("[PlayerMarker] 'mixamorig:HeadTop_End' not found.");
			} else {
				GuildAccount.Get(parameter.playerid, (GuildAccount.Account info) => {
					playerInfo = info;
					this.marker = PlayerMarker.Show(head, Vector3.up * MARKER_OFFSET_Y, info);
				});
			}
		}

		items = new ListX<Tuple<AssetData, GameObject>>();
		if (param.items.Count == 0) {
			Debug.Log("[Player] Player dont have Items.");
		} else {
			AssetDownloader.Instance.Instantiates(
				param.items, 
				param.character.id, 
				transform, 
				(ListX<Tuple<AssetData, GameObject>> list) => {
					items = list;
				}
			);
		}

		// Scales are reset to 1 after parenting, and the spawned pieces are put on layer 8.
		vmg.transform.localScale = new Vector3(1,1,1);
		gas_l.transform.localScale = new Vector3(1,1,1);
		gas_r.transform.localScale = new Vector3(1,1,1);
		gas_l.layer = 8;
		gas_r.layer = 8;
		vmg.layer = 8;
	}
	/// <summary>
	/// Switches how the avatar looks. GHOST hides the attachment and swaps every mesh and skinned
	/// mesh material for ghostMaterial, saving the old ones in MyMaterials. NORMAL restores the
	/// saved materials. CLEAR turns the renderers off without touching materials. The object named
	/// Charge keeps its renderer off in every case.
	/// </summary>
	public void turnVisual(int VisualType){
		print("turn Visual to" + VisualType);
		if (MyMaterials == null) {
			MyMaterials = new Hashtable ();
		}
		MyVisualType = VisualType;
		attachment.SetActive(VisualType != PlayerState.PLAYER_VISUAL_GHOST);
		bool vis = VisualType != PlayerState.PLAYER_VISUAL_CLEAR;
		ArrayList children = ScreenUtil.getChildren (gameObject, new ArrayList ());
		foreach (GameObject go in children) {
			if(go.GetComponent<MeshRenderer>()!=null){
				go.GetComponent<MeshRenderer>().enabled = vis && !go.name.Equals("Charge");
				if(VisualType == PlayerState.PLAYER_VISUAL_GHOST){
					MyMaterials[go] = go.GetComponent<MeshRenderer>().material;
					go.GetComponent<MeshRenderer>().material = ghostMaterial;
				}else if(VisualType == PlayerState.PLAYER_VISUAL_NORMAL){
					go.GetComponent<MeshRenderer>().material = (Material)MyMaterials[go];
				}
			}
			if(go.GetComponent<SkinnedMeshRenderer>()!=null){
				go.GetComponent<SkinnedMeshRenderer>().enabled = vis && !go.name.Equals("Charge");
				if(VisualType == PlayerState.PLAYER_VISUAL_GHOST){
					MyMaterials[go] = go.GetComponent<SkinnedMeshRenderer>().material;
					go.GetComponent<SkinnedMeshRenderer>().material = ghostMaterial;
				}else if(VisualType == PlayerState.PLAYER_VISUAL_NORMAL){
					go.GetComponent<SkinnedMeshRenderer>().material = (Material)MyMaterials[go];
				}
			}
		}
	}
	void Update ()
	{
		if (!initialized) {
			return;
		}
		// Mirrors hp into a public field, apparently for viewing.
		this.debug_hp = param.hp;
		if (this.isMe) {
			if (isMainLevel || isStreetLevel) {
				this.myMove();
			}
			if (this.isMainLevel) {
				this.nowRightBottomBtnStatus = this.getRightBottomBtnState();
				// The jump attack state has no sprite of its own and shows the leg attack sprite.
				if (this.nowRightBottomBtnStatus.Equals(RIGHT_BOTTOM_BTN_JUMP_ATTACK)) {
					this.RightBottomBtn.spriteName = RIGHT_BOTTOM_BTN_ATTACK_LEG;
				} else {
					this.RightBottomBtn.spriteName = this.nowRightBottomBtnStatus;
				}
				this.RightBottomBtnSkill.spriteName = this.canUseSkill() ? "ctrl_btn_right_on" : "ctrl_btn_right";
			}
			state.setAnimType(anim);
		} else {
			// A remote rider is not simulated; it copies the horse's rider point, 0.59 units
			// lower, and the horse's rotation.
			if (myHorse != null) {
				this.transform.position = myHorse.charapos.position + new Vector3(0,-0.59f,0);
				this.transform.rotation = myHorse.transform.rotation;
			}
		}
		// horse_id comes from the synced state: a non-empty id is looked up through MMONetwork
		// once, and an empty id drops the horse.
		if (state.horse_id != string.Empty && myHorse == null) {
			this.myHorse = MMONetwork.findByObjId(state.horse_id).GetComponent<HorseScript>();
		}
		if (state.horse_id == string.Empty && myHorse != null) {
			this.myHorse = null;
		}
		if(state.playerVisualType != MyVisualType){
			turnVisual(state.playerVisualType);
		}
		// Ghost avatars skip all effects and sounds below.
		if (state.playerVisualType == PlayerState.PLAYER_VISUAL_GHOST) {
			return;
		}
		nowAnim = state.animType;

		AnimatorStateInfo animatorInfo = anim.GetCurrentAnimatorStateInfo(0);
		float nowfps = animatorInfo.normalizedTime;

		// Sparks are on while the current animation name starts with DragOnGround.
		spark.enableEmission = state.animNames[state.animType].StartsWith("DragOnGround");
		charge.enableEmission = state.isCharging;
		// Only one sliding sound is spawned at a time: a new one is made only while no child with
		// that name exists during a Landing or LandingLow state.
		if(animatorInfo.nameHash == Animator.StringToHash("Base Layer.Landing") || animatorInfo.nameHash == Animator.StringToHash("Base Layer.LandingLow")){
			if (findObject (transform, "snd_sliding_oneshot") == null) {
				GameObject sound = (GameObject)Instantiate(snd_sliding_oneshot, transform.position, Quaternion.identity);
				sound.name = "snd_sliding_oneshot";
				sound.transform.parent = transform;
			}
		}
		changeSound(snd_spark, spark.enableEmission);

		this.smoke.setEmitRate(state.SmokeEmittion);

		snd_jet.volume = state.JetSndVolume;
		// Pitch follows jet volume linearly: volume 0 gives pitch 0.5 and volume 1 gives 2.0.
		snd_jet.pitch = state.JetSndVolume * 1.5f + 0.5f;
		smoke.setEmitRate(state.SmokeEmittion);

		if (!this.isOutdoorLevel) {
			// Each walk sound type other than NONE turns on the source at index type - 1 in this
			// array and switches off the other four.
			AudioSource[] sounds = {snd_run_way, snd_walk_way, snd_run_way_roof, snd_walk_way_roof, snd_swim};
			bool[] isOn = new bool[5];
			if(state.WalkSndType != PlayerState.WALK_SND_TYPE_NONE) {
				isOn[state.WalkSndType - 1] = true;
			}
			for (int i = 0; i < 5; i++) {
				changeSound(sounds[i], isOn[i]);
			}
		}
		if (marker != null) {
			this.marker.setValue(param.hp / param.life);
		}
		// Keeps only yaw, so the body stays upright whatever LookAt calls set earlier in the
		// frame.
		Vector3 euler = transform.rotation.eulerAngles;
		transform.rotation = Quaternion.Euler(0, euler.y, 0);
		debug_state = state.ToString();
	}

	/// <summary>
	/// Sets the scene's CharacterLight from the current mode: awake uses the character's colour at
	/// 1.6, attacking uses orange at 4.8, and anything else uses orange at CharacterLightIntensity.
	/// It is skipped in MMO mode.
	/// </summary>
	protected void changeLight(){
		if (!OnlineManager.isMMOMode) {
			if (isInAwake) {
				GameObject.Find("CharacterLight").GetComponent<Light> ().color = param.character.awakeColor;
				GameObject.Find("CharacterLight").GetComponent<Light> ().intensity = 1.6f;
			} else if (isInAttackToKyojin) {
				GameObject.Find ("CharacterLight").GetComponent<Light> ().color = new Color (1, 0.5f, 0);
				GameObject.Find("CharacterLight").GetComponent<Light> ().intensity = 4.8f;
			} else {
				GameObject.Find ("CharacterLight").GetComponent<Light> ().color = new Color (1, 0.5f, 0);
				GameObject.Find("CharacterLight").GetComponent<Light> ().intensity = Player.CharacterLightIntensity;
			}
		}
	}
	/// <summary>
	/// Starts or stops a looping source only when its playing state must change, so a source that
	/// is already playing is not restarted each frame.
	/// </summary>
	protected void changeSound(AudioSource s, bool isOn){
		if (!this.isOutdoorLevel) {
			if (isOn && !s.isPlaying) {
				s.Play ();
			}
			if (!isOn && s.isPlaying) {
				s.Stop ();
			}
		}
	}


	/// <summary>
	/// The local avatar's movement step, run once per frame from Update. It steers from stick
	/// input, integrates velocity and position, resolves ground and water by raycast, runs the wall
	/// kick phases, and writes animator parameters and the synced smoke, jet and footstep values.
	/// When riding, mTransform is the horse, so steering and integration move the horse and the
	/// rider follows it.
	/// </summary>
	protected void myMove(){
		Transform mTransform = (myHorse == null) ? transform : myHorse.transform;
		if (!isFreeze && wallkickPhase == WALL_KICK_PHASE_NONE) {
			if (!isDragging) {
				Vector3 veloc = Vector3.zero;
				// Stick input below 0.01 is treated as none; the horizontal stick also turns the
				// camera unless a right-hand finger is in use.
				if(FingerManager.jogVector.magnitude > 0.01f) {
					if (!FingerManager.isRightFingerUsed) {
						CameraWork.viewRotation += -Vector2.right * FingerManager.jogVector.x * Time.deltaTime * 1.0f;
					}
					if(myHorse == null) {
						mTransform.LookAt(mTransform.position + vecConvert(FingerManager.jogVector));
						// Faces the stick direction relative to the camera's yaw, so pushing up
						// means moving away from the camera.
						mTransform.rotation = Quaternion.Euler(mTransform.rotation.eulerAngles.x, mTransform.rotation.eulerAngles.y + Camera.main.transform.rotation.eulerAngles.y, mTransform.rotation.eulerAngles.z);
						// Walking moves only above half stick; at full stick with walkSpeed 10 the
						// step is 10 * 0.2 = 2 units per second, and 0.6 when swimming.
						if(FingerManager.jogVector.magnitude > 0.5f) {
							if(!isSwimming) {
								veloc = mTransform.forward * Time.deltaTime * FingerManager.jogVector.magnitude * param.walkSpeed * RUN_VELOCITY;
							} else {
								veloc = mTransform.forward * Time.deltaTime * FingerManager.jogVector.magnitude * param.walkSpeed * RUN_VELOCITY * 0.3f;
							}
						}
					}
				}
				if (myHorse != null) {
					try {
						
						Vector3 nowforward = mTransform.forward;
						if(myHorse.isDrift) {
							// The drift angle grows with time: elapsed * drift * 0.1, with the
							// sign set by the drift side. With drift 10 it passes 1.2π (about 3.77
							// rad) after about 3.8 s, and then hitEffect knocks the rider off
							// without a sound.
							float delta = (Time.time - myHorse.driftStartTime)*myHorse.param.drift*0.1f*(myHorse.isRightDrift ? 1 : -1);
							mTransform.LookAt(mTransform.position + ScreenUtil.GetVector3As(new Vector3(Mathf.Sin(delta),0,Mathf.Cos(delta)), Vector3.forward, myHorse.driftStartForward));
							if(Mathf.Abs(delta) > Mathf.PI*1.2f) {
								hitEffect(0.4f, false);
							}
						} else if(velocity.magnitude > 1 && (Time.time - myHorse.driftEndTime) > 1) {
							if((Time.time - myHorse.driftEndTime) < 2) {
								Quaternion past = mTransform.transform.rotation;
								mTransform.LookAt(mTransform.position + vecConvert(vecConvert(velocity)));
								mTransform.rotation = Quaternion.Slerp(past, mTransform.rotation, Time.deltaTime * 5);
							} else {
								mTransform.LookAt(mTransform.position + vecConvert(vecConvert(velocity)));
							}
						}
						myHorse.anim.SetFloat("speed", velocity.magnitude);
						// The horse's force from its own calcPower plus gravity is integrated into
						// the shared velocity.
						velocity += (myHorse.calcPower(FingerManager.jogVector, velocity, ScreenUtil.GetVector3As(myHorse.calcRotation(FingerManager.jogVector, velocity), Vector3.forward, mTransform.forward))
						             - Vector3.up * Player.GRAVITY_POWER) * Time.deltaTime;
					} catch {
						Debug.LogWarning("[HorseScript] horse is not ready.");
						return;
					}
				} else {
					mTransform.position += veloc;
				}
			} else {
				// While dragging, the body faces the anchor direction with the height part
				// removed.
				transform.LookAt(transform.position + vecConvert(vecConvert(this.anchorManager.getAnchorDirection())));
			}
		}
		if(myHorse == null){
			if(!isGrabbed &&!isInAttackToKyojinOnGround) {
				// Grabbed avatars and ground attacks do not integrate forces; their velocity is
				// set directly below.
				velocity += calcPower() * Time.deltaTime;
			}
			if (this.isInAttackToKyojinOnGround) {
				float t = (Time.time - this.AttackOnGroundStartTime) / Player.JUMP_ATTACK_TIME;
				// With t running from 0 to 1 over JUMP_ATTACK_TIME, the horizontal speed 2.32 * D
				// * e^(-2t) covers about 0.65 of the target offset D. The vertical term 9.75 *
				// (0.5 - t) starts at +4.875, crosses zero at t = 0.5 and ends at -4.875, so the
				// arc comes back to its start height.
				this.velocity = (2.32f * this.AttackOnGroundDistance) * Mathf.Exp(-2f * t) + Vector3.up * (0.5f - t) * Player.GRAVITY_POWER * Player.JUMP_ATTACK_TIME; 
			}
			if (isInAttackToKyojin) {
				// An air attack flies straight at the marker at 40 units per second and finishes
				// once the flat distance is under three frames of travel, which at 60 fps is 2
				// units.
				velocity = ATTACK_VELOCITY * (attackingKyojinMarker.transform.position - transform.position).normalized;
				if ((attackingKyojinMarker.transform.position - transform.position).ToFlatVector3().
				    	magnitude < velocity.magnitude * Time.deltaTime * 3) {
					AttackFinished();
				}
			}
		}
		if (wallkickPhase != WALL_KICK_PHASE_STOPPING && !isGrabbed) {
			// Position is not moved when ScreenUtil.isInvalidValue reports the velocity.
			if (!ScreenUtil.isInvalidValue(velocity)) {
				mTransform.position += velocity * Time.deltaTime;
			} else {
				Debug.LogWarning("INVALID VELOCITY");
			}
		}

		if (isGrabbed) {
			// Held in the enemy's hand: the position and rotation copy the hand marker, then the
			// avatar is moved one unit down along its own up axis.
			transform.position = grabbingEnemy.handMarker.transform.position;
			transform.rotation = grabbingEnemy.handMarker.transform.rotation;
			transform.position -= transform.up;
		}
		RaycastHit h;
		bool isInWater = false;


		GroundName = string.Empty;
		// The ray starts 2 units above the feet and reaches 100 units down. Invisible-tagged hits
		// are ignored, and groundLevel then keeps its value from the last frame.
		if (Physics.Raycast(transform.position + 2*Vector3.up, Vector3.down, out h, 100)) {
			if(!h.collider.gameObject.tag.Equals("Invisible")){
				GroundName = h.collider.gameObject.name;
				isInWater = h.collider.gameObject.name.Contains("water");
				if(h.collider.gameObject.tag.Contains("Terrain")){
					TerrainHeight = h.point.y;
				}
				if(isInWater){
					groundLevel = h.point.y + POSTISION_Y_SWIM;
				}else{
					groundLevel = h.point.y;
				}
			}else{
				print("INVISIBLE!");
			}
		}
		// A second ray from 5000 units up checks what lies on top here; a Terrain-tagged top hit
		// overrides the water result, and its height becomes the floor.
		if (isInWater) {
			if(Physics.Raycast(transform.position + 5000*Vector3.up, Vector3.down, out h, 5000) && h.collider.gameObject.tag.Contains("Terrain")){
				groundLevel = h.point.y;
				isInWater = false;
				GroundName = h.collider.gameObject.name;
			}
		}
		if (mTransform.position.y < groundLevel) {
			mTransform.position = new Vector3(mTransform.position.x,groundLevel,mTransform.position.z);
			// On the floor, the vertical part of velocity is dropped by turning it into a flat
			// vector and back.
			velocity = vecConvert(vecConvert(velocity));
		}
		// Falling below -22 puts the avatar back at y = -18.
		if (mTransform.position.y < -22f) {
			mTransform.position = mTransform.position.Y(-18.0f);
		}
		// Anything within 0.5 units above the floor counts as grounded.
		bool isLand = mTransform.position.y < groundLevel + 0.5f;
		bool isSwim = isLand && isInWater;
		if (isLand != isOnGround) {
			if(isLand){
				OnLanded();
			}else if(mTransform.position.y > groundLevel +2 && !isDragging && !ScreenUtil.stateEquals(anim,"Rolling")) {
				this.velocity += mTransform.forward*8 + transform.up*12;
			}
		}
		// Entering or leaving water toggles blade visibility; the splash only plays on entering.
		if (isSwim != isSwimming) {
			setBladeVisiblity(!isSwim);
			if(!isSwimming) {
				OnSwimmed();
			}
		}

		if (isSwimming) {
			// A horse more than 5 units above the map mesh while swimming is dismounted and put
			// back at its last ground position.
			if(mTransform.position.y > MapManager.manager.GetMeshPosition(mTransform.position).y + 5 && isHorseRide){
				HorseScript hs = myHorse;
				myHorse.RideOff(this,true);
				hs.transform.position = hs.prevOnGroundPosition;
				hs.anim.SetFloat("speed",0);
				OnSwimmed();
			}
		}

		this.isOnGround = isLand;
		this.isSwimming = isSwim;
		anim.SetBool("isSwimming", isSwimming && !isHorseRide);
		if (wallkickPhase == WALL_KICK_PHASE_STOPPING) {
			transform.LookAt(transform.position - wallkickedNormal);
			if(Time.time - wallkickedTime > WALL_KICK_STOP_INTERVAL){
				wallkickPhase = WALL_KICK_PHASE_UPLIFTING;
				// Launch speed is sqrt(2 * g * (15 - y)): from y = 5 that is sqrt(300), about
				// 17.3, which under gravity 15 tops out at y = 15. The kick only starts below 15,
				// and the avatar does not move while stopping, so the root stays real.
				velocity = Vector3.up * Mathf.Sqrt(2 * GRAVITY_POWER * (WALL_KICK_MAX_Y - transform.position.y));
			}
		} else if(wallkickPhase == WALL_KICK_PHASE_UPLIFTING) {
			transform.LookAt(transform.position - wallkickedNormal);
			// The uplift ends at the top of the rise, where 5 units along the facing are added.
			if(velocity.y < 0){
				wallkickPhase = WALL_KICK_PHASE_NONE;
				velocity += transform.forward * 5;
			}
		}
		AnimatorStateInfo animatorInfo = anim.GetCurrentAnimatorStateInfo(0);
		float nowfps = animatorInfo.normalizedTime;
		state.isCharging = isInAwake && isOnGround;
		anim.SetBool("isOnGround", isOnGround);
		if (myHorse != null) {
			myHorse.anim.SetBool("isOnGround", isOnGround);
		}
		anim.SetBool("isHorseRide", isHorseRide);
		anim.SetBool("isDragging", isDragging);
		anim.SetFloat("direction",FingerManager.jogVector.x);
		anim.SetFloat("direction_z",FingerManager.jogVector.y);
		if(!isFreeze){
			anim.SetFloat("speed",FingerManager.jogVector.magnitude);
		}
		if(state.playerVisualType != PlayerState.PLAYER_VISUAL_CLEAR){
			// Wind volume is 0.015 per unit of speed: speed 40 gives 0.6, and it reaches 1 at
			// about 67.
			snd_wind.volume = Mathf.Min(velocity.magnitude*0.015f,1);
		}else{
			snd_wind.volume = 0;
		}
		state.SmokeEmittion = 0;
		state.JetSndVolume = 0;
		if(isDragging && FingerManager.jogVector.magnitude > 0.01f || isInAttackToKyojin){
			// j is the stick's forward amount clamped to 0..1, or 1 during an air attack; emission
			// is 15 + 85j, so j = 0.5 gives 57.5.
			float j = Mathf.Min(Mathf.Max(!isInAttackToKyojin ? FingerManager.jogVector.y : 1,0),1);
			state.SmokeEmittion = 15+j*85;
			state.JetSndVolume = j;
		}
		// The overrides below are applied in order and the last one that applies wins, so max
		// emitting beats unableShooting.
		if (isInNoDamageMode) {
			state.SmokeEmittion = 100;
		}
		if (wallkickPhase == WALL_KICK_PHASE_UPLIFTING && Time.time - wallkickedTime < WALL_KICK_STOP_INTERVAL + 0.2f) {
			state.SmokeEmittion = 100;
		}
		if (unableShooting) {
			state.SmokeEmittion = 20;
		}
		if (isSmokeMaxEmitting) {
			state.SmokeEmittion = 100;
		}
		anim.SetFloat("velocity", velocity.magnitude);

		state.WalkSndType = PlayerState.WALK_SND_TYPE_NONE;
		if (!isHorseRide && !isDragging && FingerManager.jogVector.magnitude > 0.05f && animatorInfo.nameHash != Animator.StringToHash("Base Layer.Rolling")) {
			if(isSwimming) {
				state.WalkSndType = PlayerState.WALK_SND_TYPE_SWIM;
			} else if(isOnGround) {
				if(FingerManager.jogVector.magnitude > 0.5f) {
					// Ground above height 2 picks the roof footstep variants; above half stick
					// picks the run sounds.
					if(groundLevel > 2f) {
						state.WalkSndType = PlayerState.WALK_SND_TYPE_RUN_ROOF;
					} else {
						state.WalkSndType = PlayerState.WALK_SND_TYPE_RUN_WAY;
					}
				} else {
					if(groundLevel > 2f) {
						state.WalkSndType = PlayerState.WALK_SND_TYPE_WALK_ROOF;
					} else {
						state.WalkSndType = PlayerState.WALK_SND_TYPE_WALK_WAY;
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the acceleration for this frame. Gravity always applies. Anchor pull, uplift, side
	/// steering and drag apply only outside a wall kick.
	/// </summary>
	protected Vector3 calcPower(){
		Vector3 power = Vector3.zero;
		power -= Vector3.up * GRAVITY_POWER;
		if(wallkickPhase == WALL_KICK_PHASE_NONE){

			if(isDragging) {
				power += anchorManager.getAnchorDirection() * FingerManager.jogVector.y * (ANCHOR_POWER_CONSTANT + param.flySpeed * ANCHOR_POWER);
				float threshold = ANCHOR_UPLIFT_Y_POSITION + TerrainHeight;
				// Uplift is 30 * stick forward * max(threshold - y, 0) / 60. With TerrainHeight 0,
				// y = 30 and full stick it is 15, which cancels gravity exactly.
				power += Vector3.up * ANCHOR_UPLIFT_POWER * FingerManager.jogVector.y * Mathf.Max((threshold - transform.position.y),0.0f) / ANCHOR_UPLIFT_Y_POSITION;
				float intensity = 1.0f;
				if(anchorManager.getAnchoredKyojinMarker() != null) {
					// Close to an anchored enemy marker, side steering weakens in proportion to
					// distance, reaching full strength at 100 units.
					intensity = Mathf.Min(1.0f ,anchorManager.getAnchorDistance() / ANCHOR_SIDE_MOVE_AFFECT_MAX_DISTANCE);
				}
				power += transform.right * FingerManager.jogVector.x * param.turnFlexibility * ANCHOR_POWER_SIDE_MOVE * intensity;
			}
			power -= velocity * RESISTANCE_POWER;
			if (isOnGround) {
				power -= velocity * 3.0f * RESISTANCE_POWER;
			}
		}
		return power;
	}

	/// <summary>
	/// Called when an anchor hits: dragging begins, the avatar turns toward it, and there is a
	/// brief burst of smoke and vibration.
	/// </summary>
	public void OnAnchorLanded(){
		isDragging = true;
		transform.LookAt(transform.position + vecConvert(vecConvert(anchorManager.getAnchorDirection())));
		GameObject fireball = (GameObject)Instantiate(effect_fireball, this.transform.position + Vector3.up, Quaternion.identity);
		isSmokeMaxEmitting = true;
		SimpleTimer.setTimer(0.2f, () => { isSmokeMaxEmitting = false; });
		VibrationManager.MakeVibration (0.5f);
	}
	/// <summary>
	/// Releasing the anchor also ends an air attack, without calling AttackFinished, so no damage
	/// is dealt.
	/// </summary>
	public void OnAnchorAparted(){
		isDragging = false;
		if (isInAttackToKyojin) {
			Debug.Log("[OnAnchorAparted] attack is done");
			anim.SetBool("isInAttack", false);
			isInAttackToKyojin = false;
		}
	}

	public void OnLanded(){
		// Touching down while dragging with the stick almost released lets go of every anchor.
		if(isDragging && FingerManager.jogVector.magnitude < 0.1f) {
			anchorManager.ApartAll();
		}
	}
	public void OnSwimmed() {
		GameObject effect = (GameObject)Instantiate(effect_swim,transform.transform.position,Quaternion.identity);
		if(!isHorseRide) {
			anim.SetTrigger("Swim");
		} else {
			float effectInterval = 0.4f;
			float nextEffect = Time.time + effectInterval;
			// While riding, a silent splash is spawned every 0.4 s whenever the speed is above
			// 0.5; the callback returns whether riding and swimming both still hold.
			CyclicTimer.WhileAsync(() => {
				if(nextEffect < Time.time) {
					nextEffect = Time.time + effectInterval;
					if(anim.GetFloat("speed") > 0.5f) {
						GameObject effect2 = (GameObject)Instantiate(effect_swim,transform.transform.position,Quaternion.identity);
						Destroy (effect2.GetComponent<AudioSource>());
					}
				}
				return isHorseRide && isSwimming;
			});
		}
	}

	/// <summary>
	/// Freezes the avatar in the enemy's grip and clears the camera lock. The 8 s timeout captures
	/// this grab's number: if grab 3 ends and grab 4 begins within 8 s, grab 3's timer sees 3 ≠ 4
	/// and leaves grab 4 alone.
	/// </summary>
	public void onPlayerGrabbed(BasicEnemy b){
		print("ON PLAYER GRABBERD");
		this.isGrabbed = true;
		this.isFreeze = true;
		anim.SetBool("isGrabbed", true);
		anim.SetTrigger("Grab");
		FingerManager.isJogReversed = false;
		CameraWork.autolockTarget = null;
		grabbingEnemy = b;
		grabcount++;
		int nowgrab = grabcount;
		SimpleTimer.setTimer(8, () => {if(nowgrab == grabcount && myPlayer.isGrabbed) {Debug.LogWarning("Ungrabbed - Time outed");onPlayerUnGrabbed();}});
	}

	public void onPlayerUnGrabbed(){
		if (!isGrabbed) {
			return;
		}
		print("ON PLAYER UN-GRABBED");
		isGrabbed = false;
		isFreeze = false;
		anim.SetBool("isGrabbed", false);
		// Rotation is reset to identity, so the throw-off velocity of 20 forward and 15 up is
		// along world +Z and +Y.
		transform.rotation = Quaternion.identity;
		velocity = transform.forward * 20 + transform.up * 15;
		state.grabbingKyojinId = "-1";
	}
	public void onPlayerFalled() {
		hitEffect(1,true);
	}

	/// <summary>
	/// Knocks the avatar back: the horizontal part of forward is reversed and scaled by 20, 11 up
	/// is added, and all of it is multiplied by magnitude. The rider is dismounted first. The
	/// freeze lasts until the avatar is grounded and at least 1 s has passed, then the landing
	/// animation and sound play and input returns 1.2 s later.
	/// </summary>
	public void hitEffect(float magnitude = 1, bool isSoundPlay = true){
		if(myHorse != null) {
			myHorse.RideOff(this,true);
		}
		if(isSoundPlay){
			playSE(0,snd_hitByTitan_oneshot);
		}
		velocity = magnitude * (new Vector3(-transform.forward.x,transform.forward.y,-transform.forward.z) * 20 + transform.up * 11);
		this.isFreeze = true;
		anim.SetTrigger("Hit");
		float time = Time.time;
		CyclicTimer.WhileAsync (() => {
			if(!isOnGround || Time.time - time < 1) {return true;}
			anim.SetTrigger("HitLanding");
			playSE(0,snd_landing_oneshot);
			SimpleTimer.setTimer(1.2f,() => {this.isFreeze = false;});
			return false;
		});
	}

	public void shootTo(Vector3 point, Transform parent){
		// The empty anchor point is parented to the hit object, so the anchor follows it if it
		// moves.
		GameObject obj = new GameObject();
		obj.name = "AnchorPoint";
		obj.transform.position = point;
		obj.transform.parent = parent;
		this.anchorManager.ShootTo(obj.transform);
		playSE(0,snd_anchor_oneshot);
	}

	void OnCollisionEnter(Collision collision) {
		if (!this.isMe) {
			return;
		}
		// Hitting terrain while swimming pushes the avatar out at 15 forward and 7 up.
		if (isSwimming && collision.collider.tag.Equals("Terrain")) {
			velocity = transform.forward*15 + transform.up*7;
		}
		// A contact normal with |y| < 0.5 is a surface steeper than 60°; hitting one ends an air
		// attack or releases the anchors.
		if (Mathf.Abs (collision.contacts [0].normal.y) < 0.5f) {
			if(isInAttackToKyojin){
				AttackFinished();
			} else {
				this.anchorManager.ApartAll();
			}
		}
		// A wall kick needs a near-vertical contact (|y| < 0.15), no wall kick in progress,
		// airborne, below WALL_KICK_MAX_Y, a House* or roof object, at least 6 s since the last
		// kick, and an anchor or freefall animation.
		if (Mathf.Abs (collision.contacts [0].normal.y) < 0.15f && wallkickPhase == WALL_KICK_PHASE_NONE && !isOnGround) {
			if(transform.position.y < WALL_KICK_MAX_Y) {
				if(collision.gameObject.name.StartsWith("House") || collision.gameObject.name.Equals("roof")) {
					if(wallkickedTime + 6 < Time.time) {
						if(state.animNames[state.animType].Equals("Anchor") || state.animNames[state.animType].Equals("Anchoring") || state.animNames[state.animType].Equals("Freefalling")) {
							transform.LookAt(transform.position - vecConvert(vecConvert(collision.contacts[0].normal)));
							CameraWork.resetRotation();
							anim.SetTrigger("Wallkick");
							playSE(0,snd_wallkick_oneshot);
							wallkickPhase = WALL_KICK_PHASE_STOPPING;
							wallkickedTime = Time.time;
							velocity = Vector3.zero;
							wallkickedNormal = vecConvert(vecConvert(collision.contacts[0].normal));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Needs attackingKyojin and attackingKyojinMarker, which AttackPress or jumpAttack set. Damage
	/// is a random roll in the attack range times the blade multiplier, doubled for air attacks: a
	/// roll of 50 with multiplier 1.2 gives 60, or 120 from the air.
	/// </summary>
	public void AttackFinished() {
		Debug.Log("[AttackFinished] attack is done");
		float damage = param.AttackPointRange().random() * BladeManager.bladeAttackMultiplier;
		if (!isInAttackToKyojinOnGround) {
			damage *= 2;
		}
		isInAttackToKyojin = false;
		isInAttackToKyojinOnGround = false;
		isFreeze = false;
		attackingKyojin.damageTo(attackingKyojinMarker.name, damage, false, Server.Player.myPlayer().name);
		anim.SetBool("isInAttack", false);
		this.anchorManager.ApartAll();
		print ("AttackFinish");
		changeLight();
		anim.SetBool("isLeviAttack",false);
	}

	/// <summary>
	/// Chooses the context button by fixed priority: nothing while hidden, frozen, in the rolling
	/// cooldown or swimming; then riding on; refuel and blade change when idle on the ground; jump
	/// attack; drift or rolling while moving; head or leg attack when anchored near an enemy; then
	/// ride off, call or salute when idle without a camera lock; otherwise nothing.
	/// </summary>
	private string getRightBottomBtnState(){
		if (!this.state.playerVisualType.Equals(PlayerState.PLAYER_VISUAL_NORMAL)
		|| this.isFreeze
		|| !this.isRollingEnabled
		|| this.isSwimming
		) {
			return RIGHT_BOTTOM_BTN_NONE;
		}
		if(HorseScript.myHorse != null) {
			if(HorseScript.myHorse.canRideNow) {
				return RIGHT_BOTTOM_BTN_HORSE_RIDE_ON;
			} else if(isSwimming) {
				return RIGHT_BOTTOM_BTN_NONE;
			}
		}
		if (!this.isDragging && this.isOnGround && FingerManager.jogVector.magnitude < 0.01f && !ScreenUtil.stateEquals(this.anim,"Rolling")) {
			if (!FuelManager.isVMGAvailable && !ScreenUtil.stateEquals(this.anim,"Bombe")) {
				return RIGHT_BOTTOM_BTN_BOMBE;
			} 
			if (!BladeManager.isBladeAvailable && BladeManager.isBladeChangable && !ScreenUtil.stateEquals(this.anim,"Blade")) {
				return RIGHT_BOTTOM_BTN_BLADE;
			}
		}
		if (!isDragging && this.isOnGround && !isInAttackToKyojinOnGround) {
			bool canAttack = false;
			// Only the flag is used here; AttackPress finds the target again when pressed.
			this.getJumpAttackPoint(ref canAttack);
			if (canAttack) {
				return RIGHT_BOTTOM_BTN_JUMP_ATTACK;
			}
		}
		if ( !isDragging && FingerManager.jogVector.magnitude > 0.01f && isOnGround ) {
			if(isHorseRide) {
				if(ScreenUtil.stateEquals(HorseScript.myHorse.anim,"horse_run") && (Time.time - myHorse.driftEndTime) > 1) {
					return RIGHT_BOTTOM_BTN_HORSE_DRIFT;
				}
				return RIGHT_BOTTOM_BTN_NONE;
			} else if(FuelManager.isVMGAvailable){
				return RIGHT_BOTTOM_BTN_ROLLING;
			}
		}

		Transform tmp = this.anchorManager.getAnchoredKyojinMarker();
		if (tmp != null) {
			BasicEnemy h = BasicEnemy.findKyojinFromMarker(tmp).GetComponent<BasicEnemy>();
			Vector3 direction = tmp.position - myPlayer.transform.position;
			// The attack needs the marker within CanAttackDistance and the player-to-marker
			// direction within CanAttackAngle of the enemy's facing on the ground plane.
			if(direction.magnitude < BasicEnemy.CanAttackDistance && Vector2.Angle(vecConvert(h.transform.forward),vecConvert(direction)) < BasicEnemy.CanAttackAngle){
				if(h.neck.canAttack){
					return RIGHT_BOTTOM_BTN_ATTACK_HEAD;
				}else{
					return RIGHT_BOTTOM_BTN_ATTACK_LEG;
				}
			}
		}
		if (!this.isDragging && this.isOnGround && null == CameraWork.autolockTarget) {
			if(isHorseRide) {
				return RIGHT_BOTTOM_BTN_HORSE_RIDE_OFF;
			} else if(HorseScript.myHorse != null && HorseScript.myHorse.canCallNow) {
				return RIGHT_BOTTOM_BTN_HORSE_CALL;
			} else {
				return RIGHT_BOTTOM_BTN_SALUTE;
			}
		}
		return RIGHT_BOTTOM_BTN_NONE;
	}
	
	/// <summary>
	/// Acts on the state that Update stored this frame, so it must not run before Update has set
	/// nowRightBottomBtnStatus. Timed actions freeze input until their timer clears isFreeze.
	/// </summary>
	public void AttackPress(){
		if (this.nowRightBottomBtnStatus.Equals(Player.RIGHT_BOTTOM_BTN_BOMBE)) {
			this.anim.SetTrigger("Bombe");
			SimpleTimer.setTimer(Player.TIME_INTERVAL_OF_BOMBE, delegate(){
				FuelManager.charge();
				this.isFreeze = false;
			});
			this.isFreeze = true;
		} else if (this.nowRightBottomBtnStatus.Equals(Player.RIGHT_BOTTOM_BTN_BLADE)) {
			this.anim.SetTrigger("Blade");
			SimpleTimer.setTimer(Player.TIME_INTERVAL_OF_BLADE, delegate(){
				BladeManager.changeBlade();
				this.isFreeze = false;
			});
			this.isFreeze = true;
			playSE(0,snd_blade_change_oneshot);
		} else if (this.nowRightBottomBtnStatus.Equals(Player.RIGHT_BOTTOM_BTN_JUMP_ATTACK)) {
			bool canAttack = false;
			if(isHorseRide) {
				myHorse.RideOff(this, true);
			}
			this.jumpAttack(this.getJumpAttackPoint(ref canAttack));
		} else if (this.nowRightBottomBtnStatus.Equals(Player.RIGHT_BOTTOM_BTN_ATTACK_HEAD) || this.nowRightBottomBtnStatus.Equals(Player.RIGHT_BOTTOM_BTN_ATTACK_LEG)) {
			Transform target = this.anchorManager.getAnchoredKyojinMarker();
			BasicEnemy e = BasicEnemy.findKyojinFromMarker(target).GetComponent<BasicEnemy>();
			this.attackingKyojin = e;
			// The attack flies at the marker's parent object, while damage is later applied by
			// that parent's name.
			this.attackingKyojinMarker = target.parent.gameObject;
			this.isInAttackToKyojin = true;
			this.anim.SetBool("isInAttack", true);
			this.anim.SetTrigger("Attack");
		} else if(this.nowRightBottomBtnStatus.Equals(Player.RIGHT_BOTTOM_BTN_SALUTE)) {
			this.anim.SetBool("isKeirei", true);
			playSE(0,snd_keirei_oneshot);
		} else if (this.nowRightBottomBtnStatus.Equals(Player.RIGHT_BOTTOM_BTN_ROLLING)) {
			this.anim.SetTrigger("Rolling");
			playSE(0,snd_rolling_oneshot);
			// MMO mode uses a weaker roll of 30 with a 1 s cooldown, and other modes a roll of 50
			// with 0.5 s; both give 0.4 s without damage.
			if (OnlineManager.isMMOMode) {
				this.velocity += this.transform.forward * 30;
				this.isRollingEnabled = false;
				SimpleTimer.setTimer(1f, () => {this.isRollingEnabled = true;});
			} else {
				this.velocity += this.transform.forward * 50;
				this.isRollingEnabled = false;
				SimpleTimer.setTimer(0.5f, () => {this.isRollingEnabled = true;});
			}
			this.isInNoDamageMode = true;
			SimpleTimer.setTimer(0.4f, () => {this.isInNoDamageMode = false;});
		} else if (this.nowRightBottomBtnStatus.Equals(Player.RIGHT_BOTTOM_BTN_HORSE_RIDE_ON)) {
			HorseScript.myHorse.RideOn(this);
		} else if (this.nowRightBottomBtnStatus.Equals(Player.RIGHT_BOTTOM_BTN_HORSE_RIDE_OFF)) {
			HorseScript.myHorse.RideOff(this,false);
			// Lifts the avatar 1.5 units after dismounting.
			transform.position += Vector3.up * 1.5f;
		} else if (this.nowRightBottomBtnStatus.Equals(Player.RIGHT_BOTTOM_BTN_HORSE_DRIFT)) {
			HorseScript.myHorse.StartDrift(FingerManager.jogVector.x > 0);
		} else if(this.nowRightBottomBtnStatus.Equals(Player.RIGHT_BOTTOM_BTN_HORSE_CALL)) {
			soundSync.Play("whistle",false);
			HorseScript.myHorse.Call();
		}
	}

	private bool canUseSkill()
	{
		return !isDragging && isOnGround && SkillManager.isSkillable && !isInAwake && state.playerVisualType == PlayerState.PLAYER_VISUAL_NORMAL && !isHorseRide;
	}
	/// <summary>
	/// Character ids 5 and 7 start awakeEffect at once, id 2 after the Crista animation, and others
	/// after the Awake animation with the camera's power-up motion.
	/// </summary>
	public void useSkill() {
		if (!this.canUseSkill()) {
			return;
		}
		Debug.Log("skill use");
		if(param.character.id == 5){
			awakeEffect();
			playSE(0,snd_powerup_oneshot);
		}else if(param.character.id == 7){
			awakeEffect();
			playSE(0,snd_powerup_oneshot);
		}else if(param.character.id == 2){
			anim.SetTrigger("Crista");
			SimpleTimer.setTimer(0.3f,awakeEffect);
			playSE(0,snd_restore);
		}else{
			anim.SetTrigger("Awake");
			SimpleTimer.setTimer(0.3f,awakeEffect);
			CameraWork.motionState = CameraWork.MOTION_STATE_POWERUP_STARTED;
			CameraWork.powerupedTime = Time.time;
			playSE(0,snd_powerup_oneshot);
		}

	}

	/// <summary>
	/// Returns the last weak point that can be attacked and is enabled on the camera's lock target,
	/// or, if it has none, the last such point across all enemies; canAttack reports whether one
	/// was found.
	/// </summary>
	private BasicEnemy.WeakPoint getJumpAttackPoint(ref bool canAttack) {
		BasicEnemy.WeakPoint result = null;
		canAttack = false;
		if(CameraWork.autolockTarget != null){
			foreach(BasicEnemy.WeakPoint p in CameraWork.autolockTarget.weakPoints) {
				if (p.canAttack && p.enabled)
				{
					result = p;
					canAttack = true;
				}
			}
		}
		if(!canAttack && EnemyManager.enemies != null){
			foreach (BasicEnemy enemy in EnemyManager.enemies){
				foreach (BasicEnemy.WeakPoint p in enemy.weakPoints)
				{
					if (p.canAttack && p.enabled)
					{
						result = p;
						canAttack = true;
					}
				}
			}
		}
		return result;
	}
	private void awakeEffect(){
		// Ids 2 and 7 skip the aura, vibration and camera state.
		if (param.character.id != 2 && param.character.id != 7) {
			Instantiate (awakePrehab, transform.position, Quaternion.identity);
			VibrationManager.MakeVibration (4);
			CameraWork.motionState = CameraWork.MOTION_STATE_POWERUP_ENDED;
		}
		isInAwake = true;
		SkillManager.manager.onSkillUse ();
		if(param.character.id == 2) {
			// Id 2 heals by a share of life picked by skill level (level 0 reads the first entry)
			// and ends the awake state at once.
			cristaRestore(param.character.awakeLife[Mathf.Max(0,param.character.skilllevel - 1)]*param.life, false);
			dismissAwake();
		}else if(param.character.id == 7) {
			BasicEnemy autolockTarget = CameraWork.autolockTarget;
			if(autolockTarget != null) {
				// Id 7 will not target an enemy whose next weak point is the neck; it falls back
				// to the nearest enemy whose next point is not the neck.
				if(autolockTarget.getNextWeakPoint() == autolockTarget.neck) {
					Debug.Log("[useSkill:JEAN] AutoLockIsNeckWeakPoint.");
					autolockTarget = null;
				}
			} else {
				Debug.Log("[useSkill:JEAN] AutoLockNotFound.");
			}
			if(autolockTarget == null) {
				ListX<BasicEnemy> enemies = EnemyManager.enemies.Filter(b => b.getNextWeakPoint() != b.neck).SortBy(b => (b.transform.position - transform.position).magnitude);
				if(enemies.Count != 0) {
					autolockTarget = enemies[0];
				}
			}
			if(autolockTarget == null) {
				Debug.Log("[useSkill:JEAN] TargetNotFound.");
				dismissAwake();
				return;
			}
			Debug.Log("[useSkill:JEAN] JumpAttack.");
			float p = param.attackPoint;
			float[] m = {0.5f, 0.65f, 0.8f};
			// attackPoint is scaled for one attack: with chance m[level - 1], for example 0.65 at
			// level 2, it is multiplied by 1,000,000, otherwise by 0.1. The callback puts back the
			// saved value.
			param.attackPoint *= UnityEngine.Random.value < m[param.character.skilllevel - 1] ? 1000000 : 0.1f;
			jumpAttack(autolockTarget.getNextWeakPoint(), () => {
				Debug.Log("[useSkill:JEAN] JumpAttack End.");
				dismissAwake();
				param.attackPoint = p;
			});
		}else if(param.character.id == 5){
			// Id 5 launches straight up at 50 after 0.3 s; when the rising speed drops under 10 it
			// dives at the nearest enemy at 100, or straight down if that throws.
			ListX<BasicEnemy> enemies = EnemyManager.enemies.SortBy(b => (b.transform.position - transform.position).magnitude);
			if(enemies.Count == 0){
				dismissAwake();
				return;
			}
			this.isFreeze = true;
			anim.SetTrigger("LeviSkill");
			SimpleTimer.setTimer(0.3f, () => {
				velocity = Vector3.up * 50f;
				FlagTimer.Set(() => {return velocity.y < 10;}, () => {
					anim.SetBool("isLeviAttack",true);
					try {
						velocity = (enemies[0].transform.position - transform.position).normalized * 100f;
					} catch {
						velocity = -Vector3.up * 100f;
						Debug.LogWarning("[useSkill:Levi] used to be infinite rotation.");
					}
					enemies.Reverse();
					int now = 0;
					Server.Player p = Server.Player.myPlayer();
					// 0.3 s into the dive, every enemy whose next weak point is not the neck takes
					// an attack roll times skill level; a failure on one enemy is logged and the
					// loop goes on.
					SimpleTimer.setTimer(0.3f,() => {
						do {
							try {
							BasicEnemy b = enemies[now];
							if(b.getNextWeakPoint() != b.neck) {
							Debug.Log("lv:" + param.character.skilllevel);
							float point = param.AttackPointRange().random() * param.character.skilllevel;
							GameObject Effect = (GameObject)Instantiate(
								(GameObject)Resources.Load("LeviAttackEffect"),
								b.getNextWeakPoint().transform.position,
								Quaternion.identity
								);
							b.damageTo(b.getNextWeakPoint().name,point,false,p.name);
							SimpleTimer.setTimer(2, () => { Destroy(Effect); });
							}
							} catch (Exception except) {
								Debug.LogError("[LeviSkill] error has occured : " + except.ToString());
							}
							now++;
						} while(now < enemies.Count);
						});
					// Landing ends the id 5 skill and gives control back.
					FlagTimer.Set(() => {return isOnGround;}, () => {
						anim.SetBool("isLeviAttack", false);
						dismissAwake();
						isFreeze = false;
					});
				});
			});
		}else{
			// Other characters get the skill effect for awakeTime seconds.
			param.setSkillEnable(true);
			SimpleTimer.setTimer(param.awakeTime,dismissAwake);
		}
		changeLight();
	}

	/// <summary>
	/// A null target throws when read and returns before anything changes. Farther than 3 flat
	/// units, the avatar leaps with the arc in myMove for JUMP_ATTACK_TIME; closer, it swings with
	/// the sound 0.2 s later and finishes at 0.6 s. Both paths set isInAttackToKyojinOnGround, so
	/// AttackFinished does not double their damage.
	/// </summary>
	private void jumpAttack(BasicEnemy.WeakPoint Target, Action callback = null) {
		try {
			attackingKyojinMarker = Target.transform.gameObject;
		} catch {
			return;
		}
		attackingKyojin = Target.enemy;
		Vector3 direction = (Target.transform.position - myPlayer.transform.position).ToFlatVector3();
		transform.LookAt(direction + transform.position);

		if(direction.magnitude > 3) {
			if(param.character.id == 5){
				anim.SetBool("isLeviAttack",true);
				SimpleTimer.setTimer(0.5f,() => {anim.SetBool("isJumpAttack",false);});
				AttackOnGroundDistance = direction;
				AttackOnGroundStartTime = Time.time;
				velocity = Vector3.zero;
			}else{
				anim.SetBool("isJumpAttack",true);
				SimpleTimer.setTimer(0.5f,() => {anim.SetBool("isJumpAttack",false);});
				AttackOnGroundDistance = direction;
				AttackOnGroundStartTime = Time.time;
				velocity = Vector3.zero;
			}
			playSE(0,snd_rolling_oneshot);
			SimpleTimer.setTimer(JUMP_ATTACK_TIME, () => {AttackFinished();if(callback != null) { callback(); }});
		} else {
			anim.SetTrigger("Attack");
			playSE(0.2f,snd_swing_oneshot);
			SimpleTimer.setTimer(0.6f, () => {AttackFinished();if(callback != null) { callback(); }});
		}
		isFreeze = true;
		isInAttackToKyojinOnGround = true;
		changeLight();
	}

	public void onPlayerDamaged(float damage, BasicEnemy e, bool isEatSoundEnabled = true) {
		// Damage is ignored while time is almost stopped or the parameters say no damage. The game
		// ends only once hp goes below zero, and then the camera is baked, the avatar is hidden
		// and the eat sound plays.
		if(Time.timeScale < 0.1f || param.isNoDamage) {return;}
		param.hp -= damage;
		HPManager.Set(param.hp / param.life);
		if(param.hp < 0) {
			GameManager.manager.GameOver();
			if(e is CrawlEnemy) {
				Camera.main.GetComponent<CameraWork>().BakeCameraPosition(e, CameraWork.CAMERA_BAKE_TYPE_CRAWL_EAT);
			} else {
				Camera.main.GetComponent<CameraWork>().BakeCameraPosition(e, CameraWork.CAMERA_BAKE_TYPE_EAT);
			}
			state.playerVisualType = PlayerState.PLAYER_VISUAL_CLEAR;
			if(isEatSoundEnabled) {
				playSE(0,snd_eat_oneshot);
			}
		}

	}

	/// <summary>
	/// In a Photon room outside MMO mode, a local restore is sent to peers with the amount
	/// formatted in the invariant culture; isRPC is true for received restores, so they are not
	/// sent on again. hp is capped at life.
	/// </summary>
	public void cristaRestore(float point, Boolean isRPC){
		if(PhotonNetwork.inRoom && !isRPC && !OnlineManager.isMMOMode){
			GetComponent<PlayerSync>().peer.Send("cristaRestore", ScreenUtil.makeDictionary(new string[] {
				"name",
				"pt",
			},new string[] {
				Server.Player.myPlayer().name,
				point.ToString(System.Globalization.CultureInfo.InvariantCulture),
			}));
		}
		Instantiate (awakeCristaPrehab, transform.position, Quaternion.identity);
		param.hp = Mathf.Min(param.hp + point,param.life);
		HPManager.Set(param.hp / param.life);
	}

	/// <summary>
	/// Undoes the skill state and restores the light.
	/// </summary>
	private void dismissAwake(){
		SkillManager.manager.onSkillDismissed();
		param.setSkillEnable(false);
		this.isInAwake = false;
		changeLight();
	}

	protected void playSE(float delay, GameObject se) {
		nextPlaySE = se;
		// Delays under 0.01 s play at once.
		if (delay < 0.01f) {
			this.playSE ();
		} else {
			SimpleTimer.setTimer(delay, this.playSE);
		}
	}

	protected void playSE() {
		GameObject sound = (GameObject)Instantiate(nextPlaySE, transform.position, Quaternion.identity);
		sound.transform.parent = transform;
	}

	/// <summary>
	/// The two vecConvert overloads map between the XZ ground plane and 2D; applying both turns (x,
	/// y, z) into (x, 0, z).
	/// </summary>
	public static Vector3 vecConvert(Vector2 vec2){
		return new Vector3(vec2.x,0,vec2.y);
	}
	public static Vector2 vecConvert(Vector3 vec3){
		return new Vector2(vec3.x,vec3.z);
	}

	/// <summary>
	/// Projects origin onto direction: origin (2, 3) on direction (1, 0) gives (2, 0).
	/// </summary>
	public static Vector2 getShadow(Vector2 origin, Vector2 direction) {
		direction.Normalize ();
		return Vector2.Dot(origin, direction) * direction;
	}

	/// <summary>
	/// Rotates a quarter turn counter-clockwise and keeps the length: (3, 4) becomes (-4, 3).
	/// </summary>
	public static Vector2 getNormal(Vector2 vec) {
		return new Vector2 (-vec.y, vec.x).normalized * vec.magnitude;
	}
    public static Vector3 getShadow(Vector3 origin, Vector3 direction) {
		direction.Normalize ();
		return Vector3.Dot(origin, direction) * direction;
	}

    /// <summary>
    /// Projects a point onto the plane: (1, 5, 2) with pointOnPlane at the origin and normal up
    /// gives (1, 0, 2).
    /// </summary>
    public static Vector3 getShadowOf2DPlane(Vector3 point, Vector3 pointOnPlane, Vector3 normal)
    {
        return point - getShadow(point-pointOnPlane, normal);
    }

	/// <summary>
	/// Bounds are exclusive, so a point on the edge or at zero is outside.
	/// </summary>
	public static bool vecInRect(Vector2 vec, Vector2 rect) {
		return vec.x > 0 && vec.y > 0 && vec.x < rect.x && vec.y < rect.y;
	}

	/// <summary>
	/// Depth-first search starting with t itself, returning the first exact name match or null.
	/// </summary>
	public static GameObject findObject(Transform t, string name){
		if(t.gameObject.name.Equals(name)){
			return t.gameObject;
		}else{
			for(int i=0 ; i<t.childCount ; ++i){
				GameObject go = findObject(t.GetChild(i), name);
				if(go != null){
					return go;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Same search as findObject, but matching any name that contains the text.
	/// </summary>
	public static GameObject findObjectContains(Transform t, string name){
		if(t.gameObject.name.Contains(name)){
			return t.gameObject;
		}else{
			for(int i=0 ; i<t.childCount ; ++i){
				GameObject go = findObjectContains(t.GetChild(i),name);
				if(go != null){
					return go;
				}
			}
		}
		return null;
	}

	public void setBladeVisiblity(bool visiblity){
		rightBlade.SetActive(visiblity);
		leftBlade.SetActive(visiblity);
		items.ForEach(t => {t.Item1.Set(t.Item2,transform);});
	}

	private void OnTriggerEnter(Collider other) {
		if (!this.isMe) {
			return;
		}
		// Only the local avatar reacts: any name containing Door goes to the street manager, and
		// an object named exactly tutorial advances the tutorial.
		if (other.gameObject.name.Contains ("Door")) {
			StreetManager.manager.OnDoor (other.gameObject);
		}
		if(other.gameObject.name.Equals("tutorial")) {
			TutorialPointerManager.manager.tutorialNext();
		}
	}
	private void OnTriggerExit(Collider other) {
		if (!this.isMe) {
			return;
		}
		if (other.gameObject.name.Contains("Door")) {
			StreetManager.manager.OnDoorExit(other.gameObject);
		}
	}
	public delegate void OnNewPlayerJoinned(GameObject playerObj);
}
