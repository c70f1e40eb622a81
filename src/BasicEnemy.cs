/*
 * Drives one giant enemy on every client. Each frame it decides whether this client simulates the
 * enemy, runs the queued state method by reflection, plays footstep sounds and vibration timed to
 * the animation phase, regenerates weak-point life, and draws gauges over visible weak points in
 * range. SetNextState and Update share nextState and nextArgs: SetNextState queues a state, and
 * the next Update consumes it. damageTo lowers toe life, counts neck hits, raises SceneTrigger
 * flags for state observers to poll, and calls killed after enough neck hits. Start must run
 * before Update, because it builds the weak points, sounds and trigger.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class BasicEnemy : MonoBehaviour {
    /// <summary>
    /// One targetable spot on the enemy. It is bound in Start to a marker transform found by name.
    /// Its life regenerates in Update and is lowered in damageTo, and gage holds its UI gauge,
    /// which is created on first display.
    /// </summary>
    public class WeakPoint : Object
    {
        public Transform transform;
        public bool enabled;
        public float size;
        public bool canAttack;
        public BasicEnemy enemy;
        public bool canAttackOnGround;
        public GameObject gage;

        public float life;

        /// <summary>
        /// Reads the marker GameObject's name, so transform must be assigned before this is used.
        /// </summary>
        public string name
        {
            get
            {
                return transform.gameObject.name;
            }
        }

        /// <summary>
        /// Looks up "UI Root" by name on every access and returns its "WeakPoints" child, which
        /// becomes the parent of each gauge created in displayWeakPoint.
        /// </summary>
        public static Transform Root
        {
            get
            {
                return GameObject.Find("UI Root").transform.FindChild("WeakPoints");
            }
        }

        public Vector3 Position {
            get {
                // In MMO mode, on the simulating client, p.y plus the map mesh height at p is
                // handed to the Y helper. In every other case the raw marker position is returned.
                if(OnlineManager.isMMOMode && enemy.isThinking) {
                    var p = this.transform.position;
                    return p.Y (p.y + MapManager.manager.GetMeshPosition (p).y);
                }
                return this.transform.position;
            }
        }

        /// <summary>
        /// Two weak points are Equals when their markers share one GameObject. The == and !=
        /// operators below compare references only, so two separate instances on the same marker
        /// are Equals but not ==.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o == null || o.GetType() != typeof(WeakPoint))
            {
                return false;
            }
            return ((WeakPoint)o).transform.gameObject == this.transform.gameObject;
        }

        public static bool operator ==(WeakPoint p1, WeakPoint p2) {
            return System.Object.ReferenceEquals (p1, p2);
        }

        public static bool operator !=(WeakPoint p1, WeakPoint p2) {
            return !System.Object.ReferenceEquals (p1, p2);
        }
    }





    /// <summary>
    /// Fetched in Awake. It receives pushed states when this client does not simulate, and it sends
    /// damage in Photon mode.
    /// </summary>
    public BasicEnemySync mySync;
    public EnemyGenerater myGenerater;
    public MMOObject mmoObject;
    public GameObject markerPrehab;
    public RadarObject radar;
    /// <summary>
    /// Built in Start in the fixed order neck, left toe, right toe. getNextWeakPoint relies on this
    /// order.
    /// </summary>
    public WeakPoint[] weakPoints;
    /// <summary>
    /// Serves as both the starting life and the reset value, and the gauge fill is life divided by
    /// this.
    /// </summary>
    public float weakPointLifeMax = 100;
	public float attackPoint = 45;
    /// <summary>
    /// Holds the gauges created by displayWeakPoint. Update destroys and clears them on any frame
    /// in which no gauge was displayed.
    /// </summary>
    private ArrayList sprites;
    public GameObject bloodEffect;
    public GameObject snd_stamp_prehab;
    private AudioSource snd_stamp;
    public GameObject snd_stamp_big_prehab;
    private AudioSource snd_stamp_big;
    public bool isAssistedByMe;
    public GameObject handMarker;
    /// <summary>
    /// Multiplies RESTORE_TIME_CONST. With the defaults, 0.5 × 5 = 2.5 life per second, so a toe
    /// drained from 100 to 0 needs about 40 seconds to refill.
    /// </summary>
    public float restoreSpeed = 5;
    public float walkSpeed = 4;
    public float runSpeed = 8;

    public Animator animator { get; set; }
    public TitanNavigationComponent titanNav { get; set; }
    public WeakPoint neck { get; set; }
    public WeakPoint righttoe { get; set; }
    public WeakPoint lefttoe { get; set; }

    public PhotonView photonView { get; set; }
    public bool isThinking { get; set; }
    public bool needBothToeBreak { get; set; }

    public EnemyState state;
    public int nowAnim;

    public bool isThinkingDebug;

    public int generateOffset;
    public int generateInterval;
    public int generateNum = 1;

    public static float DisplayWeakPointDistance = 100;
    /// <summary>
    /// Also scales gauge size in displayWeakPoint, where the size factor reaches zero at 1.3 × 50 =
    /// 65 units of horizontal distance.
    /// </summary>
    public static float CanAttackDistance = 50f;
    public static float CanAttackAngle = 30f;

    /// <summary>
    /// The ground range is multiplied by the player's attackRange inside canAttack.
    /// </summary>
    public static float CanAttackDistance_OnGround = 0.8f;
    public static float CanAttackAngle_OnGround = 25f;

    public static float RESTORE_TIME_CONST = 0.5f;

    /// <summary>
    /// Static and shared by all enemies. It is captured from the relativeSize of the first gauge
    /// prefab any enemy instantiates.
    /// </summary>
    public static Vector2 WEAKPOINT_SIZE = Vector2.zero;

    public float neckExposingTime = 10;

    public bool isWalkToGoal { get; set; }

    /// <summary>
    /// The number of neck hits required; damageTo compares it with dameged_times.
    /// </summary>
    public int needToKill_times = 1;

    public SceneTrigger trigger { get; set; }
    
    public StateIds nowState { get; set; }

    #region StateManager
    // StateManager
    public StateIds _nextState;
    /// <summary>
    /// StateIds.Null means nothing is queued. Update invokes the method named by any other value
    /// once and then resets this to Null.
    /// </summary>
    public StateIds nextState {
        get {
            return _nextState;
        }
        set {
            _nextState = value;
        }
    }
    public StateIds nowStateReceiving { get; set; }
    public string[] nowArgs { get; set; }
    public string[] _nextArgs;
    /// <summary>
    /// Passed as the argument array of the reflected state method, so its length must match that
    /// method's parameters.
    /// </summary>
    public string[] nextArgs {
        get {
            return _nextArgs;
        }
        set {
            _nextArgs = value;
            if (value == null) {
                Debug.LogError ("nextArgs was set to null!");
            }
        }
    }

    #endregion

    public bool isDead;

    public AnimatorManager animManager;

    public int dameged_times;

    public MMOTitan titanData;

    /// <summary>
    /// Runs before Start, so isThinking already holds a value before any state is queued. In MMO
    /// mode, mmoObject is taken from the sync component.
    /// </summary>
    protected virtual void Awake() {
        mySync = GetComponent<BasicEnemySync> ();
        if (OnlineManager.isMMOMode) {
            mmoObject = mySync.mmoObject;
        }
        isThinking = GetIsThinking ();
    }

    protected virtual void Start()
    {
        // Creates the enemy's components. Each of the three markers "marker_neck",
        // "marker_lefttoe" and "marker_righttoe" must exist under this transform, or the lookup of
        // its transform fails.
        animManager = gameObject.AddComponent<AnimatorManager>();

        isAssistedByMe = false;
        photonView = GetComponent<PhotonView> ();
        state = new EnemyState ();

        this.nowState = StateIds.Idle;
        this.isDead = false;
        sprites = new ArrayList();
        animator = GetComponent<Animator>();
        neck = new WeakPoint();
        lefttoe = new WeakPoint();
        righttoe = new WeakPoint();
        neck.enemy = this;
        lefttoe.enemy = this;
        righttoe.enemy = this;
        neck.transform = Player.findObject(transform, "marker_neck").transform;
        lefttoe.transform = Player.findObject(transform, "marker_lefttoe").transform;
        righttoe.transform = Player.findObject(transform, "marker_righttoe").transform;

        // Only the toes can be hit by a player who is not anchored to them; the neck requires an
        // anchor hit.
        neck.canAttackOnGround = false;
        lefttoe.canAttackOnGround = true;
        righttoe.canAttackOnGround = true;
        weakPoints = new WeakPoint[] { neck, lefttoe, righttoe };
        foreach(WeakPoint w in weakPoints)
        {
            w.life = weakPointLifeMax;
        }
        EnemyManager.registerEnemy(this);

        // Both stamp sounds are instantiated and parented to the enemy so that they follow it.
        snd_stamp = ((GameObject)Instantiate (snd_stamp_prehab, transform.position, Quaternion.identity)).GetComponent<AudioSource> ();
        snd_stamp.gameObject.name = "snd_stamp";
        snd_stamp.transform.parent = transform;

        snd_stamp_big = ((GameObject)Instantiate (snd_stamp_big_prehab, transform.position, Quaternion.identity)).GetComponent<AudioSource> ();
        snd_stamp_big.gameObject.name = "snd_stamp_big";
        snd_stamp_big.transform.parent = transform;

        handMarker = Player.findObject(transform, "HandMarker");


        titanNav = GetComponent<TitanNavigationComponent> ();
        // isWalkToGoal stays false for half a second, then records whether GameManager has a goal.
        SimpleTimer.setTimer (0.5f, () => {
            isWalkToGoal = GameManager.manager.goal != null;
        });

        trigger = gameObject.AddComponent<SceneTrigger>();
    }
	
    protected virtual void Update() {
        // Recomputes ownership every frame.
        bool th = GetIsThinking ();
        if (th != isThinking) {
            if (th) {
                Debug.LogWarning ("[Basic Enemy] Master changed!");
                // When this client newly becomes the simulating one, isThinking is set first.
                // SetNextState therefore does not push the Idle reset to the sync component, but
                // queues it locally.
                isThinking = th;
                SetNextState (StateIds.Idle);
            }
        }
        isThinking = th;

        // nextState is cleared before the invoke so that a state method can queue another state
        // for the next frame. The method is looked up by the enum name; for example, StateIds.Idle
        // calls the public method Idle. Every queued value therefore needs a matching public
        // method on the runtime type.
        if(this.nextState != StateIds.Null) {
            this.nowState = this.nextState;

            var id = this.nextState;
            nextState = StateIds.Null;
            MethodInfo method = null;
            method = this.GetType ().GetMethod(id.ToString ("F"));
            nowArgs = nextArgs;
            method.Invoke (this, nextArgs);
        }

        nowAnim = state.animType;



        if (Player.myPlayer == null)
        {
            return;
        }

        if (isThinking)
        {
            // The goal counts as reached within EnemyManager.goalRad, measured as full 3D
            // distance. In a room this triggers the master game over, and offline the local one.
            // Each is guarded by its flag, so it fires once.
            if (GameManager.manager.goal != null && !GameManager.manager.isGameCleared) {

                Vector3 r = GameManager.manager.goal.transform.position - transform.position;
                if (r.magnitude < EnemyManager.goalRad) {
                    if (PhotonNetwork.inRoom && !GameManager.manager.isMasterGameOver) {
                        Camera.main.GetComponent<CameraWork> ().BakeCameraPosition (this, CameraWork.CAMERA_BAKE_TYPE_GOAL);
                        GameManager.manager.MasterGameOver ();
                    }
                    if (!PhotonNetwork.inRoom && !GameManager.manager.isGameOvered) {
                        Camera.main.GetComponent<CameraWork> ().BakeCameraPosition (this, CameraWork.CAMERA_BAKE_TYPE_GOAL);
                        GameManager.manager.GameOver ();
                    }
                }

            }


            // The simulating client writes the animation and weak-point flags into state. The
            // other branch copies those flags back onto the weak points.
            state.setAnimType(animator);
            state.neckEnabled = neck.enabled;
            state.righttoeEnabled = righttoe.enabled;
            state.lefttoeEnabled = lefttoe.enabled;

            // 基礎部分を地面にくっつける
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        }
        else {

            // Navigation is stopped on non-simulating clients.
            if (titanNav != null) {
                titanNav.StopNavigation ();
            }

            neck.enabled = state.neckEnabled;
            righttoe.enabled = state.righttoeEnabled;
            lefttoe.enabled = state.lefttoeEnabled;
        }

        // Footsteps are skipped while the stamp sound still plays, which keeps a frame window from
        // retriggering the sound. t is the normalized time of layer 0.
        if (!snd_stamp.isPlaying)
        {

            
            var t = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            if (ScreenUtil.stateEquals(animator, "Walk"))
            {
                if (this is CrawlEnemy)
                {
                    // Keeps only the fractional part, so the windows repeat each loop. For
                    // example, 2.37 becomes 0.37, which falls in the 0.36–0.38 step.
                    t -= (int)t;
                    if(t > 0.07f && t < 0.09f
                        || t > 0.36f && t < 0.38f
                        || t > 0.49f && t < 0.51f
                        || t > 0.73f && t < 0.75f)
                    {
                        stamping();
                    }
                }
                else if (this is FallEnemy)
                {

                    t -= (int)t;
                    if(t > 0.28f && t < 0.30f
                        || t > 0.56f && t < 0.58f
                        || t > 0.78f && t < 0.8f
                        || t > 0.98f)
                    {
                        stamping();
                    }

                }
                else if (this is FemaleEnemy)
                {
                    t -= (int)t;
                    
                    if (t > 0.02f && t < 0.035f
                        || t > 0.195f && t < 0.215f
                        || t > 0.36f && t < 0.38f
                        || t > 0.53f && t < 0.55f
                        || t > 0.685f && t < 0.7f
                        || t > 0.855f && t < 0.9f)
                    {
                        stamping();
                    }
                }
                else
                {
                    t -= (int)t;
                    if (t > 0.2f && t < 0.25f
                        || t > 0.72f && t < 0.8f)
                    {
                        stamping();
                    }
                }
                
            }
            if (ScreenUtil.stateEquals(animator, "BreakRight"))
            {
                t -= (int)t;
                if (t > 0.4f && t < 0.45f)
                {
                    stamping();
                }
            }
            if (ScreenUtil.stateEquals(animator, "Run"))
            {
                // For CrawlEnemy in Run, a stamp plays whenever the previous one has finished, at
                // any phase.
                if (this is CrawlEnemy)
                {
                    stamping();
                }
                else if(this is FemaleEnemy) {

                    t -= (int)t;
                    if (t > 0.4f && t < 0.48f
                        || t > 0.9f)
                    {
                        stamping();
                    }
                }
                else
                {
                    t -= (int)t;
                    if (t > 0.33f && t < 0.38f
                        || t > 0.87f && t < 0.92f)
                    {
                        stamping();
                    }
                }
            }
            if (ScreenUtil.stateEquals(animator, "BreakLeft"))
            {
                if (!(this is CrawlEnemy))
                {
                    // t is not reduced to its fraction here or in Death, so these windows only
                    // match during the first play of the clip.
                    if (t > 0.85f && t < 0.9f)
                    {
                        stamping();
                    }
                }
            }
            if (ScreenUtil.stateEquals(animator, "Death"))
            {
                if (t > 0.4f && t < 0.45f)
                {
                    // Death also clears the camera autolock when it targets this enemy.
                    if (CameraWork.autolockTarget == this)
                    {
                        CameraWork.autolockTarget = null;
                    }
                    stamping();
                }
            }

            if (ScreenUtil.stateEquals(animator, "SideStep_left") || ScreenUtil.stateEquals(animator, "SideStep_right")) {
                t -= (int)t;
                if (t > 0.5f && t < 0.6f) {
                    stamping();
                }
            }
        }


        // Each weak point below max regains life at a rate scaled by the frame time. The neck's
        // life never drops, because damageTo does not lower it.
        foreach(WeakPoint w in weakPoints)
        {
            if (w.life / weakPointLifeMax < 1)
            {
                w.life += RESTORE_TIME_CONST * Time.deltaTime * restoreSpeed;
            }
        }

        // The screen position of the first enabled weak point, or of the neck when none is
        // enabled, decides whether any gauges show this frame.
        Vector3 weakPointPosition = getNextWeakPoint().Position;
        Vector2 weakPointScreenPosition = (Vector2)Camera.main.WorldToScreenPoint(weakPointPosition);
        bool displayed = false;
        // canAttack is reset every frame; only displayWeakPoint can set it true again.
        foreach(WeakPoint w in weakPoints)
        {
            w.canAttack = false;
        }

        
        // Gauges show only when all of these hold: the horizontal distance from the player is
        // under DisplayWeakPointDistance, the point lies inside the screen rect, and the camera's
        // horizontal forward is within 60 degrees of the direction to the point.
        Vector2 kyojinDirection = (transform.position.ToVector2()) - Player.myPlayer.transform.position.ToVector2();
        if (kyojinDirection.magnitude < DisplayWeakPointDistance && Player.vecInRect(weakPointScreenPosition, new Vector2(Screen.width, Screen.height))
            && Vector2.Angle(Camera.main.transform.forward.ToVector2(), (weakPointPosition - Camera.main.transform.position).ToVector2()) < 60f)
        {

            // Gauges are suppressed while the camera autolocks onto a different enemy.
            if (CameraWork.autolockTarget == null || CameraWork.autolockTarget.gameObject == this.gameObject)
            {

                if (!ScreenUtil.stateEquals(animator, "Death") && !isDead)
                {
                    if(OnlineManager.isMMOMode)
                    {
                        displayWeakPoints();
                        displayed = true;
                    }
                    else
                    {
                        // Outside MMO mode, a ray is cast from the camera through the weak point.
                        // Gauges show only if the first collider hit belongs to a GameObject whose
                        // name contains "marker", so an occluded point stays hidden.
                        Ray ray = Camera.main.ScreenPointToRay(weakPointScreenPosition);
                        RaycastHit hit;
                        if (Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity))
                        {

                            if (hit.collider.gameObject.name.Contains("marker"))
                            {

                                displayWeakPoints();
                                displayed = true;
                            }
                        }
                    }
                }
            }
        }
        // Gauges are destroyed when nothing was displayed this frame, and displayWeakPoint creates
        // them again later.
        if (!displayed && sprites.Count != 0)
        {
            foreach (GameObject g in sprites)
            {
                Destroy(g);
            }
            sprites.Clear();

        }
    }

    private void stamping() {
        snd_stamp.Play ();
        // Strength is 3.5 divided by the distance. At 7 units it is 0.5, giving a vibration of
        // 1.25. At 3.5 units or closer it is clamped to 1, giving 2.5. Beyond 70 units it is at
        // most 0.05, so nothing vibrates.
        var vibMagnitude = 1 / (Vector3.Distance (this.transform.position, Player.myPlayer.transform.position) / 3.5f);
        if (Player.myPlayer.isOnGround && vibMagnitude > 0.05f) {
            VibrationManager.MakeVibration (Mathf.Min (1f, vibMagnitude) * 2.5f);
        }   
    }

    public void fallEffect() {
        snd_stamp_big.Play ();
        // Uses the same falloff as stamping, but multiplied by 7 and without requiring the player
        // to be on the ground.
        var vibMagnitude = 1 / (Vector3.Distance (this.transform.position, Player.myPlayer.transform.position) / 3.5f);
        if (vibMagnitude > 0.05f) {
            VibrationManager.MakeVibration (Mathf.Min (1f, vibMagnitude) * 7f);
        }   

    }

    /// <summary>
    /// Disabled weak points hide any existing gauge instead of destroying it.
    /// </summary>
    private void displayWeakPoints()
    {
        foreach(WeakPoint w in weakPoints)
        {
            if(w.enabled)
                displayWeakPoint(w);
            else
            {
                if(w.gage!=null)
                    w.gage.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The first call for a weak point only creates and stores its gauge; positioning, sizing and
    /// coloring begin on the following frame.
    /// </summary>
    private void displayWeakPoint(WeakPoint w)
    {
        Transform t = w.transform;
        Vector3 displayPosition = t.position - Player.myPlayer.transform.position;
        Vector2 weakPoint = (Vector2)Camera.main.WorldToScreenPoint(w.Position);
        weakPoint = FingerManager.ScreenPoint2Ratio(weakPoint);

        GameObject renderer = w.gage;
        if (renderer == null)
        {
            renderer = (GameObject)Instantiate(markerPrehab);
            WEAKPOINT_SIZE = renderer.GetComponent<UIStretch>().relativeSize;
            renderer.transform.parent = WeakPoint.Root;
            // Names the gauge with the MMO object id or the Photon view id, then "@" and the
            // marker name.
            renderer.name = (OnlineManager.isMMOMode ? mmoObject.objId : "" + photonView.viewID) + "@"  + t.gameObject.name;
            sprites.Add(renderer);
            w.gage = renderer;
        }
        else
        {
            renderer.SetActive(true);
            renderer.GetComponent<gageScript>().setPosition(weakPoint);
            renderer.GetComponent<gageScript>().TurnColor(false);

            // The size factor falls linearly with horizontal distance. At 0 units it is 1.3, at 15
            // units it is 1.0, and at 65 units it is 0.
            float hosei = 1.3f - displayPosition.ToVector2().magnitude / CanAttackDistance;

            renderer.GetComponent<gageScript>().setSize(WEAKPOINT_SIZE * hosei * w.size);
            bool isOnGround = false;
            // isOnGround here is true when either of the player's two anchors has a destination
            // whose parent is this marker.
            for (int i = 0; i < 2; i++)
            {
                if (Player.myPlayer.anchorManager.renderers [i].destination != null && Player.myPlayer.anchorManager.renderers [i].destination.parent == t)
                {
                    isOnGround = true;
                }
            }
            w.canAttack = false;
            float showWeakPoint = 1;
            renderer.GetComponent<gageScript>().Set(w.life / weakPointLifeMax);
            if (isOnGround)
            {

                // While anchored, the point is attackable within CanAttackDistance if the camera's
                // horizontal forward is within CanAttackAngle of the enemy's forward. Otherwise
                // the gauge becomes fully transparent.
                if (displayPosition.ToVector2().magnitude < CanAttackDistance && Vector2.Angle(Camera.main.transform.forward.ToVector2(), transform.forward.ToVector2()) < CanAttackAngle)
                {

                    renderer.GetComponent<gageScript>().TurnColor(true);
    
                    renderer.GetComponent<UIWidget>().alpha = showWeakPoint;
                    w.canAttack = true;

                    if (t.gameObject.name.Contains ("neck") && GameManager.manager.isTutorial) {
                        TutorialPointerManager.manager.tutorialListener ("kyojin_neck");
                    }
                }
                else
                {
                    renderer.GetComponent<UIWidget>().alpha = 0;
                }
            }
            else
            {
                if (GameManager.manager.isTutorial && Vector3.Distance (Player.myPlayer.transform.position, this.transform.position) < CameraWork.AUTOLOCK_DISTANCE * 0.7f) {
                    TutorialPointerManager.manager.tutorialListener ("kyojin_near");
                }

                // While not anchored, the gauge stays visible and becomes attackable only through
                // the ground test below.
                renderer.GetComponent<UIWidget>().alpha = showWeakPoint;

                if (canAttack(t, w, CanAttackAngle_OnGround, displayPosition, CanAttackDistance_OnGround))
                {
                    renderer.GetComponent<gageScript>().TurnColor(true);

                    renderer.GetComponent<UIWidget>().alpha = showWeakPoint;
                    w.canAttack = true;
                    // The tutorial hint uses tighter thresholds of 70% of both the angle and the
                    // range.
                    if (GameManager.manager.isTutorial && canAttack(t, w, CanAttackAngle_OnGround * 0.7f, displayPosition, CanAttackDistance_OnGround * 0.7f)) {
                        TutorialPointerManager.manager.tutorialListener ("kyojin_red");
                    }
                }
            }
        }
    }

    // w と　t の区別あほやな
    private bool canAttack(Transform t, WeakPoint w, float angle, Vector3 direction, float distance) {

        // The test passes when the horizontal distance is under distance times the player's
        // attackRange (0.8 × 2 gives 1.6 units), the camera looks within angle of the enemy's
        // facing, and the weak point allows ground attacks. That last condition excludes the neck.
        if (this is CrawlEnemy) {
            return direction.ToVector2().magnitude < distance * Player.myPlayer.param.attackRange
                && Vector2.Angle(Camera.main.transform.forward.ToVector2(), transform.forward.ToVector2()) < angle
                && w.canAttackOnGround;
        } else {
            return direction.ToVector2().magnitude < distance * Player.myPlayer.param.attackRange 
                && Vector2.Angle(Camera.main.transform.forward.ToVector2(), transform.forward.ToVector2()) < angle
                && w.canAttackOnGround;
        }
    }

    /// <summary>
    /// Walks up the parents, starting with t's parent rather than t itself, until one whose name
    /// contains "kyojin". It returns null at the root or if reading the parent throws.
    /// </summary>
    public static GameObject findKyojinFromMarker(Transform t) {

        try {
            if (t.parent == null) {
                return null;
            }
        } catch {
            return null;
        }

        if (t.parent.gameObject.name.Contains ("kyojin")) {
            return t.parent.gameObject;
        } else {
            return findKyojinFromMarker (t.parent);
        }
    }

    public void damageTo(string weakpointName, float damage, bool isFromRPC, string attackedName)
    {
        // A grabbed player is released when this enemy is hit.
        if (Player.myPlayer.isGrabbed && this.gameObject == Player.myPlayer.grabbingEnemy.gameObject) {
            Player.myPlayer.onPlayerUnGrabbed ();
        }

        
        // weakpointName must name one of the three markers so that a matching WeakPoint is found.
        GameObject target = Player.findObject(this.transform, weakpointName);

        GameObject b = (GameObject)Instantiate(bloodEffect, target.transform.position, target.transform.rotation);
        b.transform.parent = target.transform.parent;
        WeakPoint t = null;
        foreach (WeakPoint w in weakPoints)
        {
            if (w.transform == target.transform)
            {
                t = w;
                break;
            }
        }

        // Neck hits leave life unchanged and only count toward needToKill_times; toe hits subtract
        // the damage.
        if (target.transform != neck.transform) {
            t.life -= damage;
        }

        if (target.transform == neck.transform) {

            dameged_times += 1;
        }

        // Priority order is: a neck hit fires Kill even when more hits are still needed, then a
        // toe whose life reached 0 or below fires its break, and otherwise Damage fires.
        if (target.transform == neck.transform) {
            trigger.SetTrigger (SceneTrigger.Trig.Kill);
        } else if (t.life <= 0) {
            if (target.transform == lefttoe.transform) {
                trigger.SetTrigger (SceneTrigger.Trig.BreakLeftToe);
            } else if (target.transform == righttoe.transform) {
                trigger.SetTrigger (SceneTrigger.Trig.BreakRightToe);
            }
        } else {
            trigger.SetTrigger (SceneTrigger.Trig.Damage);
        }

        // With needToKill_times = 1, the first neck hit kills. Only a local hit reports to
        // killTitan as its own.
        if (target.transform == neck.transform && needToKill_times - dameged_times <= 0) {
            killed();
            EnemyManager.manager.killTitan (this, !isFromRPC, attackedName);
        }

        if (!isFromRPC) {
            // Blade wear per local hit is 1 / (durability × 0.5); for example, a durability of 20
            // costs 0.1.
            float hosei = 1 / (Player.myPlayer.param.bladeDurability * 0.5f);
            Player.myPlayer.param.bladeLife -= hosei;
            BladeManager.Set (Player.myPlayer.param.bladeLife);
            if (t.life < 0 && target.transform != neck.transform) {
                isAssistedByMe = true;
            }
        }

        // A toe driven below zero is refilled to max. A toe at exactly 0 breaks but keeps 0 life.
        if(t.life < 0) {
            t.life = weakPointLifeMax;
        }

        // Only local hits are broadcast, which keeps a received RPC from echoing. Damage is
        // formatted with the invariant culture so the decimal separator is always '.'.
        if (!isFromRPC) {
            if (PhotonNetwork.inRoom || OnlineManager.isMMOMode) {
                if (OnlineManager.isMMOMode) {
                    mmoObject.RPC ("damageToSyncMMO", weakpointName, damage.ToString(System.Globalization.CultureInfo.InvariantCulture), Server.Player.myPlayer().name);
                } else {
                    mySync.peer.Send ("damageToSync", ScreenUtil.makeDictionary (
                        new string[]{ "wn", "dm", "an" }, new string [] { weakpointName, damage.ToString(System.Globalization.CultureInfo.InvariantCulture), Server.Player.myPlayer ().name }));
                }
            }
        }
    }

    /// <summary>
    /// Tears down the navigation components when the enemy object is destroyed.
    /// </summary>
    void OnDestroy() {
            titanNav.StopNavigation ();
            Destroy (titanNav);
            Destroy (GetComponent<SteeringAgentComponent> ());
            Destroy (GetComponent<NavigationAgentComponent> ());

    }

    protected void killed() {

        // Disabling every weak point hides its gauge on the next display pass.
        isDead = true;
        foreach (WeakPoint w in weakPoints) {
            w.enabled = false;
        }
            titanNav.StopNavigation ();
            Destroy (titanNav);
            Destroy (GetComponent<SteeringAgentComponent> ());
            Destroy (GetComponent<NavigationAgentComponent> ());


        // Removes the Rigidbody and every BoxCollider among the children returned by
        // ScreenUtil.getChildren.
        Destroy(GetComponent<Rigidbody>());
        ArrayList childrens = ScreenUtil.getChildren(gameObject, new ArrayList());
        foreach (GameObject g in childrens)
        {
            if (g.GetComponent<BoxCollider>() != null)
            {
                Destroy(g.GetComponent<BoxCollider>());
            }
        }

        // The corpse is removed after 5 seconds through the MMO network, or after 10 seconds
        // through a local Destroy.
        if (OnlineManager.isMMOMode) {
            SimpleTimer.setTimer (5f, () => {
                MMONetwork.SendDestroy(mmoObject);
            });
        } else {
            SimpleTimer.setTimer(10f, () =>
            {
                Destroy(this.gameObject);
            });
        }
    }

    /// <summary>
    /// An empty hook for subclasses to override.
    /// </summary>
    public virtual void allMarkerRestore()
    {
    }

    private bool GetIsThinking() {
        bool ret;
        if (OnlineManager.isMMOMode) {
            try {
                // If reading isMine throws, the components are fetched again and this frame
                // reports not simulating.
                ret = mmoObject.isMine;
            } catch {
                Debug.LogWarning ("[GetIsThinking ] mmoObject is not initialized");
                mmoObject = GetComponent<MMOObject> ();
                mySync.mmoObject = GetComponent<MMOObject> ();
                this.isThinkingDebug = false;
                return false;
            }
        } else {
            // Outside MMO mode, the master client or an offline game simulates the enemy.
            ret = PhotonNetwork.isMasterClient || !PhotonNetwork.inRoom;
        }
        this.isThinkingDebug = ret;
        return ret;
    }

    public void RefreshNowState() {
        // SetNowState only writes when a state is queued, so this does nothing when nextState is
        // Null.
        SetNowState (nextState);
    }

    public void SetNowState(StateIds id, bool force = false) {
        if (this.nextState != StateIds.Null || force) {
            nowState = id;
        }
    }

    public void SetNextState(StateIds id, params string[] args) {
        // A non-simulating client also forwards the state to mySync. Args are included only when
        // they are non-null.
        if (!isThinking) {
            if (args == null) {
                mySync.PushNextState (id);
            } else {
                mySync.PushNextState (id, args);
            }
        }
        nextState = id;
        nextArgs = args;
    }

    public void ChangeAnimation(int animationType) {
        animManager.changeAnimation (animationType);
    }

    /// <summary>
    /// Within this class, a one-argument call resolves to this overload. It numbers the coroutine,
    /// records a label such as "[3]" followed by its text in coroutinesAlive, and runs it through
    /// observeCoroutine. It returns null, so callers cannot wait on it. realCall passes straight to
    /// Unity.
    /// </summary>
    public Coroutine StartCoroutine(IEnumerator coroutine, bool realCall = false) {
        if (coroutinesAlive == null) {
            coroutinesAlive = new List<string> ();
        }
        if (!realCall) {
            coroutineCount++;
            string unique = "[" + coroutineCount + "]" + "" + coroutine;
    
            coroutinesAlive.Add (unique);
            StartCoroutine (observeCoroutine (coroutine, unique), true);
            return null;
        } else {
            return base.StartCoroutine_Auto (coroutine);
        }

    }

    // CoroutineCountは途中でも途中でなくても止められるコルーチンの連番を入れる
    public IEnumerator observeCoroutine(IEnumerator cr, string unique) {
        
        // The stopper captures the current coroutineCount, which still equals this coroutine's
        // number because this runs at start. After cr finishes, its label is removed.
        StartCoroutine (coroutineStopper (cr, coroutineCount, unique), true);

        yield return StartCoroutine (cr, true);

        if (coroutinesAlive.Contains (unique)) {
            coroutinesAlive.Remove (unique);
        }

    }
    /// <summary>
    /// Starting any newer tracked coroutine stops this one. For example, if A gets 1 and then B
    /// gets 2, A's stopper sees 2 &gt; 1, stops A and removes A's label.
    /// </summary>
    public IEnumerator coroutineStopper(IEnumerator cr, int stopCoroutineCount, string unique) {

        while (true) {
            if (coroutineCount > stopCoroutineCount) {
                if (coroutinesAlive.Contains (unique)) {
                    coroutinesAlive.Remove (unique);
                }
                StopCoroutine (cr);
                break;
            }
            yield return null;
        }
    }

    public int coroutineCount;
    public List<string> coroutinesAlive;


    /// <summary>
    /// Returns the first enabled point in the order neck, left toe, right toe, or the neck when
    /// none is enabled.
    /// </summary>
    public WeakPoint getNextWeakPoint() {
        foreach (WeakPoint t in weakPoints) {
            if (t.enabled) {
                return t;
            }
        }
        return neck;
    }



    public delegate void BreakCondition(bool isThinking);
    public delegate void OnLoopBroken(int value);
  
}
