/*
 * Runs a simpler enemy on the same coroutine state machine as OddEnemy. Awake queues RandomWalk
 * first, and roaming alternates between RandomWalk and, when isWalkToGoal is set, WalkTo, with no
 * Run state. While walking it can target the local player's horse as well as the player. After
 * RightBreaking and ExposeNeck it restores the weak point markers itself before walking again. The
 * trigger watches and interface forwarding match OddEnemy except that there is no RunStatePack.
 */
using UnityEngine;

public class SimpleEnemy : BasicEnemy,
    BasicStatePack, 
    BreakStatePack, AttackStatePack 
{
    /// <summary>
    /// Created in Awake and filled by setObserver in Start, which depends on that order.
    /// </summary>
    private StateObserver observer;

    protected override void Awake() {
        base.Awake();

        // Only a thinking instance queues a first state; a non-thinking one stays without one
        // here.
        if(isThinking) {
            // Start State
            SetNextState(StateIds.RandomWalk);
            // The current state is Null while RandomWalk waits as the next state.
            SetNowState(StateIds.Null, true);
        }
        observer = StateObserver.Create(this);
    }

    protected override void Start() {
        base.Start();
        setObserver();
        // Sizes are set before allMarkerRestore, and state copies the enabled flags only after it.
        this.neck.size = 1f;
        this.righttoe.size = 1f;
        this.lefttoe.size = 1f;
        allMarkerRestore();
        state.neckEnabled = this.neck.enabled;
        state.lefttoeEnabled = this.lefttoe.enabled;
        state.righttoeEnabled = this.righttoe.enabled;
    }

    protected override void Update() {
        base.Update();
    }

    /// <summary>
    /// One toe marker is active, chosen by needBothToeBreak, and the neck is always disabled.
    /// </summary>
    public override void allMarkerRestore() {
        righttoe.enabled = this.needBothToeBreak;
        this.lefttoe.enabled = !(this.needBothToeBreak);

        neck.enabled = false;
    }

    private void setObserver()
    {
        // Damage queues Stagger from any state except Dead and ExposeNeck, so a hit does not cut
        // neck exposure short.
        observer.Observe(
            trigger.IsTriggered(SceneTrigger.Trig.Damage),
            () => {
                if (isThinking) {
                    SetNextState(StateIds.Stagger);
                }
            },
            //any
            new StateIds[] { StateIds.Any },
            //exclusive
            new[] { StateIds.Dead, StateIds.ExposeNeck },
            //inclusive
            StateIds.Null
        );
        // A right toe break queues RightBreaking unless the enemy is already dead.
        observer.Observe(
            trigger.IsTriggered(SceneTrigger.Trig.BreakRightToe),
            () => {
                if (isThinking) {
                    SetNextState(StateIds.RightBreaking);
                }
            },
            new StateIds[] { StateIds.Any },
            new[] { StateIds.Dead },
            StateIds.Null
        );
        // A left toe break goes directly to ExposeNeck, with no breaking state in between.
        observer.Observe(
            trigger.IsTriggered(SceneTrigger.Trig.BreakLeftToe),
            () => {
                if (isThinking) {
                    SetNextState(StateIds.ExposeNeck);
                }
            },
            new StateIds[] { StateIds.Any },
            new[] { StateIds.Dead },
            StateIds.Null
        );
        // Kill queues Dead from every state but Dead, so death starts once.
        observer.Observe(
            trigger.IsTriggered(SceneTrigger.Trig.Kill),
            () => {
                if (isThinking) {
                    SetNextState(StateIds.Dead);
                }
            },
            new StateIds[] { StateIds.Any },
            new[] { StateIds.Dead },
            StateIds.Null
        );
    }

    //idle
    public void Idle() {
        // Nothing in this class queues Idle. When it runs, it passes a fixed 2 as its duration and
        // then chooses WalkTo or RandomWalk by isWalkToGoal.
        StartCoroutine(BasicStateImplements.IdleState(this, (isThinking) => {},
            (type) => {
                if (isWalkToGoal) {
                    SetNextState(StateIds.WalkTo);
                } else {
                    SetNextState(StateIds.RandomWalk);
                }
            },
            2f
        ));
    }

    //random walk
    public void RandomWalk() {
        // At a y scale of 2 the enemy searches 60 units within 30 degrees, and in MMO mode 180
        // units within 75 degrees.
        float findPlayerDistance = (base.gameObject.transform.localScale.y * 30f);
        float findPlayerAngle = 30f;

        if (OnlineManager.isMMOMode) {
            findPlayerDistance *= 3f;
            findPlayerAngle *= 2.5f;
        }

        StartCoroutine(BasicStateImplements.RandomWalkState(this,
            (isThinking) => {
                  
                // The horse is checked first, but the player check still runs afterwards in the
                // same callback. When both are seen, the player's Chase is the last SetNextState
                // call.
                HorseScript horse = EnemyUtils.searchMyHorse(this, findPlayerDistance, findPlayerAngle);

                if (horse != null) {
                    // Outside MMO mode the horse target id is an empty string.
                    var targetId = OnlineManager.isMMOMode ? (horse.mmoObject.objId) : string.Empty;
                    Debug.Log("[Simple Enemy] set target to horse : " + targetId);
                    SetNextState(StateIds.Chase, targetId);
                }

                if (EnemyUtils.searchMyPlayer(this, findPlayerDistance, findPlayerAngle)) {
                    var targetId = OnlineManager.isMMOMode ? (Player.myPlayer.mmoObject.objId) : (string.Empty + (Player.myPlayer.photonView.viewID));
                    SetNextState(StateIds.Chase, targetId);
                }
            },
            (type) => {
                // After a walk ends without spotting anything, the enemy keeps roaming, heading to
                // the goal if isWalkToGoal is set.
                if (isWalkToGoal) {
                    SetNextState(StateIds.WalkTo);
                } else {
                    SetNextState(StateIds.RandomWalk);
                }
            },
            EnemyUtils.getRandomDuration(3f, 6f),
            walkSpeed, 360f
        ));
    }

    public void WalkTo() {
        float findPlayerDistance = (base.gameObject.transform.localScale.y * 30f);
        float findPlayerAngle = 30f;

        // Here MMO mode widens the distance and angle, unlike OddEnemy.WalkTo. No horse search is
        // done while walking to the goal.
        if (OnlineManager.isMMOMode) {
            findPlayerDistance *= 3f;
            findPlayerAngle *= 2.5f;
        }

        // The null finish callback leaves Chase on spotting the player as the only transition this
        // method sets up.
        StartCoroutine(BasicStateImplements.WalkToState(this,
            (isThinking) => {
                if (EnemyUtils.searchMyPlayer(this, findPlayerDistance, findPlayerAngle)) {
                    var targetId = OnlineManager.isMMOMode ? (Player.myPlayer.mmoObject.objId) : (string.Empty + (Player.myPlayer.photonView.viewID));
                    SetNextState(StateIds.Chase, targetId);
                }
            },
            null,
            GameManager.manager.goal.transform.position,
            walkSpeed
        ));
    }

    //chase
    public void Chase(string chaseTargetViewId) {
        Debug.Log("target id = " + chaseTargetViewId);
        // A null target is only logged and is still passed to ChaseState.
        var target = ScreenUtil.findWithNetworkId(chaseTargetViewId);

        if (target == null) {
            Debug.LogWarning("[Chase] TARGET IS NULL");
        } else {
            Debug.LogWarning("[Chase] TARGET IS " + target.name);
        }

        // At a y scale of 2, breakRange is 30 and searchRange is 80, tripled to 240 in MMO mode.
        float breakRange = base.gameObject.transform.localScale.y * 15f;
        float searchRange = base.gameObject.transform.localScale.y * 40f;

        if (OnlineManager.isMMOMode) {
            searchRange *= 3f;
        }

        StartCoroutine(BasicStateImplements.ChaseState(
            this,
            (isThinking) => {  },
            (type) => {
                // Type 0 goes to RandomWalk and type 1 goes to Attack with the same id. Any other
                // value queues nothing.
                if (type == 0) {
                    SetNextState(StateIds.RandomWalk);
                } else if (type == 1) {
                    Debug.Log("StateID Changed to Attack");
                    SetNextState(StateIds.Attack, chaseTargetViewId);
                }
            },
            target, breakRange, searchRange, walkSpeed, float.MaxValue
        ));
    }

    //dead
    public void Dead() {
        // Empty callbacks: no state follows death from this method.
        StartCoroutine(BasicStateImplements.DeadState(this,
            (isThinking) => {},
            (type) => {}
        ));
    }

    //attack
    public void Attack(string chaseTargetViewId) {
        // The attack range matches Chase's breakRange of 15 times the y scale.
        float attackRange = base.gameObject.transform.localScale.y * 15f;
        GameObject target = ScreenUtil.findWithNetworkId(chaseTargetViewId);
         
        StartCoroutine(AttackStateImplements.AttackState(
            this,
            (isThinking) => {},
            (type) => {},
            target,
            attackRange
        ));
    }

    //attack failed
    public void AttackFailed(string chaseTargetViewId) {
        // The target is resolved from its id again, then the enemy always returns to RandomWalk.
        GameObject target = ScreenUtil.findWithNetworkId(chaseTargetViewId);
        StartCoroutine(AttackStateImplements.AttackFailedState(this,
            (isThinking) => {
            },
            (type) => {
                SetNextState(StateIds.RandomWalk);
            },
            target
        ));
    }

    public void AttackSucceed(string chaseTargetViewId) {
        GameObject target = ScreenUtil.findWithNetworkId(chaseTargetViewId);
        // This object is passed twice, as the state pack and as its own argument, along with
        // attackPoint.
        StartCoroutine(AttackStateImplements.AttackSucceedState(this,
            (isThinking) => {
            },
            (type) => {
                SetNextState(StateIds.RandomWalk);
            },
            this,
            this.attackPoint,
            target
        ));
    }

    public void Eat() {
        // Eating always ends in RandomWalk.
        StartCoroutine(AttackStateImplements.EatState(this,
            (isThinking) => {},
            (type) => {
                SetNextState(StateIds.RandomWalk);
            }
        ));
    }

    public void Stagger() {
        // No follow-up state is chosen here after the stagger.
        StartCoroutine(BreakStateImplements.StaggerState(this,
            (isThinking) => {},
            (type) => {}
        ));
    }

    public void RightBreaking() {
        // Markers are restored before RandomWalk because RandomWalk in this class never calls
        // allMarkerRestore.
        StartCoroutine(BreakStateImplements.RightBreakingState(this,
            (isThinking) => {},
            (type) => {
                allMarkerRestore();
                SetNextState(StateIds.RandomWalk);
            },
            this.weakPointLifeMax,
            this.restoreSpeed,
            BasicEnemy.RESTORE_TIME_CONST,
            walkSpeed
        ));
    }

    public void ExposeNeck() {
        // As with RightBreaking, the markers are reset here before walking resumes, after
        // neckExposingTime.
        StartCoroutine(BreakStateImplements.ExposeNeckState(this, 
            (isThinking) => {},
            (type) => {
                allMarkerRestore();
                SetNextState(StateIds.RandomWalk);
            },
            this.neckExposingTime,
            false
        ));
    }

    /// <summary>
    /// The pack interfaces forward protected BasicEnemy members to the state implementations. A
    /// member a pack needs must be added to every pack that uses it.
    /// </summary>
    void BasicStatePack.ChangeAnimation(int animationType) {
        base.ChangeAnimation(animationType);
    }

    void BasicStatePack.SetNextState(StateIds id, string[] args) {
        base.SetNextState(id, args);
    }

    StateIds BasicStatePack.nextState {
        get {
            return this.nextState;
        }
        set {
            this.nextState = value;
        }
    }

    UnityEngine.Animator BasicStatePack.animator {
        get {
            return this.animator;
        }
        set {
            this.animator = value;
        }
    }

    TitanNavigationComponent BasicStatePack.titanNav {
        get {
            return this.titanNav;
        }
        set {
            this.titanNav = value;
        }
    }

    UnityEngine.Transform BasicStatePack.transform {
        get {
            return base.transform;
        }
    }

    bool BasicStatePack.isThinking {
        get{ 
            return isThinking;
        }

        set {
            this.isThinking = value;
        }
    }
    void AttackStatePack.ChangeAnimation(int animationType) {
        base.ChangeAnimation(animationType);
    }

    void AttackStatePack.SetNextState(StateIds id, string[] args) {
        base.SetNextState(id, args);
    }

    StateIds AttackStatePack.nextState {
        get {
            return this.nextState;
        }
        set {
            this.nextState = value;
        }
    }

    UnityEngine.Animator AttackStatePack.animator {
        get {
            return this.animator;
        }
        set {
            this.animator = value;
        }
    }

    TitanNavigationComponent AttackStatePack.titanNav {
        get {
            return this.titanNav;
        }
        set {
            this.titanNav = value;
        }
    }

    UnityEngine.Transform AttackStatePack.transform {
        get {
            return base.transform;
        }
    }

    /// <summary>
    /// Only AttackStatePack exposes photonView.
    /// </summary>
    PhotonView AttackStatePack.photonView {
        get {
            return this.photonView;
        }
        set {
            this.photonView = value;
        }
    }

    bool AttackStatePack.isThinking {
        get{ 
            return isThinking;
        }

        set {
            this.isThinking = value;
        }
    }


    void BreakStatePack.ChangeAnimation(int animationType) {
        base.ChangeAnimation(animationType);
    }

    void BreakStatePack.SetNextState(StateIds id, string[] args) {
        base.SetNextState(id, args);
    }

    StateIds BreakStatePack.nextState {
        get {
            return this.nextState;
        }
        set {
            this.nextState = value;
        }
    }

    UnityEngine.Animator BreakStatePack.animator {
        get {
            return this.animator;
        }
        set {
            this.animator = value;
        }
    }

    /// <summary>
    /// BreakStatePack alone exposes the weak points, needBothToeBreak and isWalkToGoal for the
    /// break states.
    /// </summary>
    bool BreakStatePack.needBothToeBreak {
        get {
            return needBothToeBreak;
        }
        set {
            this.needBothToeBreak = value;
        }
    }

    BasicEnemy.WeakPoint BreakStatePack.neck {
        get {
            return neck;
        }
        set {
            this.neck = value;
        }
    }

    BasicEnemy.WeakPoint BreakStatePack.lefttoe {
        get {
            return lefttoe;
        }
        set {
            this.lefttoe = value;
        }
    }

    BasicEnemy.WeakPoint BreakStatePack.righttoe {
        get {
            return righttoe;
        }
        set {
            this.righttoe = value;
        }
    }

    UnityEngine.Transform BreakStatePack.transform  {
        get {
            return base.transform;
        }
    }

    TitanNavigationComponent BreakStatePack.titanNav {
        get {
            return this.titanNav;
        }
        set {
            this.titanNav = value;
        }
    }

    bool BreakStatePack.isWalkToGoal {
        get {
            return isWalkToGoal;
        }
        set {
            this.isWalkToGoal = value;
        }
    }

    bool BreakStatePack.isThinking {
        get {
            return isThinking;
        }
        set {
            this.isThinking = value;
        }
    }
}
