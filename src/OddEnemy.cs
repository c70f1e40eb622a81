/*
 * Runs an enemy as a state machine. Each state method starts a coroutine from the shared Basic,
 * Run, Attack or Break state implementations and passes a finish callback that queues the next
 * state. Awake queues Idle when isThinking is set, and Start registers trigger watches that
 * interrupt the current state on damage, toe breaks and kills. Roaming states loop through
 * randomChoice. Spotting the local player leads to Chase and then Attack. The explicit interface
 * members at the end hand BasicEnemy fields to those state implementations.
 */
using UnityEngine;

public class OddEnemy : BasicEnemy,
    BasicStatePack, 
    BreakStatePack, RunStatePack, AttackStatePack 
{
    /// <summary>
    /// Created in Awake. Start's setObserver relies on it, and Unity runs Awake before Start.
    /// </summary>
    private StateObserver observer;

    protected override void Awake() {
        base.Awake();

        // Only a thinking instance picks its own first state; any other instance gets none here.
        if(isThinking) {
            // Start State
            SetNextState(StateIds.Idle);
            // The current state is Null while Idle waits as the next state, so the first
            // transition goes from Null to Idle.
            SetNowState(StateIds.Null, true);
        }
        observer = StateObserver.Create(this);
    }

    protected override void Start() {
        base.Start();
        setObserver();
        // All three weak points get size 1 before allMarkerRestore decides which of them are
        // enabled.
        this.neck.size = 1f;
        this.righttoe.size = 1f;
        this.lefttoe.size = 1f;
        allMarkerRestore();
        // These flags are copied after allMarkerRestore, so state records the markers as they
        // actually start.
        state.neckEnabled = this.neck.enabled;
        state.lefttoeEnabled = this.lefttoe.enabled;
        state.righttoeEnabled = this.righttoe.enabled;
    }

    protected override void Update() {
        base.Update();
    }

    /// <summary>
    /// Exactly one toe marker is active: the right toe when needBothToeBreak is true, the left toe
    /// otherwise. The neck is always disabled here.
    /// </summary>
    public override void allMarkerRestore() {
        righttoe.enabled = this.needBothToeBreak;
        this.lefttoe.enabled = !(this.needBothToeBreak);
        neck.enabled = false;
    }

    private void setObserver()
    {
        // Damage queues Stagger from any state except Dead and ExposeNeck, so a hit during neck
        // exposure does not end it.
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
        // A right toe break queues RightBreaking from any state but Dead.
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
        // A left toe break skips any breaking state and queues ExposeNeck directly.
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
        // Kill queues Dead from every state except Dead itself, so death is entered only once.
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

    /// <summary>
    /// Each comparison draws a new Random.value, so the odds are not equal thirds. Idle wins about
    /// 34% of the time, RandomWalk about 0.66 × 0.67 ≈ 44%, and Run about 0.66 × 0.33 ≈ 22%.
    /// </summary>
    private StateIds randomChoice() {
        // While isWalkToGoal is set, WalkTo is always chosen and no random value is drawn.
        if (isWalkToGoal) {
            return StateIds.WalkTo;
        }

        if (UnityEngine.Random.value > 0.66) {
            return StateIds.Idle;
        } else if (UnityEngine.Random.value > 0.33) {
            return StateIds.RandomWalk;
        } else {
            return StateIds.Run;
        }
    }

    //idle
    public void Idle() {
        // Waits for getRandomDuration(1, 4), then queues whatever randomChoice returns.
        StartCoroutine(BasicStateImplements.IdleState(this,
            (isThinking) => {},
            (type) => {
                SetNextState(randomChoice());
            },
            EnemyUtils.getRandomDuration(1f, 4f)
        ));
    }

    //random walk
    public void RandomWalk() {
        // RightBreaking and ExposeNeck both finish by queuing RandomWalk, so in this class this
        // call is what resets the markers after a break.
        this.allMarkerRestore();
        // Sight scales with height. At a y scale of 2 the enemy sees 60 units within 30 degrees,
        // and MMO mode raises this to 180 units within 75 degrees.
        float findPlayerDistance = (base.gameObject.transform.localScale.y * 30f);
        float findPlayerAngle = 30f;

        if (OnlineManager.isMMOMode) {
            findPlayerDistance *= 3f;
            findPlayerAngle *= 2.5f;
        }

        StartCoroutine(BasicStateImplements.RandomWalkState(this,
            (isThinking) => {
                if (EnemyUtils.searchMyPlayer(this, findPlayerDistance, findPlayerAngle)) {
                    // The target is passed as a string: the MMO object id online, otherwise the
                    // local player's Photon view id as text. Chase resolves it through
                    // ScreenUtil.findWithNetworkId.
                    var targetId = OnlineManager.isMMOMode ? 
                        (Player.myPlayer.mmoObject.objId) 
                        : (string.Empty + (Player.myPlayer.photonView.viewID));
                    SetNextState(StateIds.Chase, targetId);
                }
            },
            (type) => {
                SetNextState(randomChoice());
            },
            EnemyUtils.getRandomDuration(3f, 6f),
            walkSpeed, 360f
        ));
    }

    public void WalkTo() {
        // Unlike RandomWalk, WalkTo keeps the base distance and angle in MMO mode.
        float findPlayerDistance = (base.gameObject.transform.localScale.y * 30f);
        float findPlayerAngle = 30f;

        // The finish callback is null, so the only transition set up here is Chase when the player
        // is spotted.
        StartCoroutine(BasicStateImplements.WalkToState(this,
            (isThinking) => {
                if (EnemyUtils.searchMyPlayer(this, findPlayerDistance, findPlayerAngle)) {
                    var targetId = OnlineManager.isMMOMode ? 
                        (Player.myPlayer.mmoObject.objId) 
                        : (string.Empty + (Player.myPlayer.photonView.viewID));
                    SetNextState(StateIds.Chase, targetId);
                }
            },
            null,
            GameManager.manager.goal.transform.position,
            walkSpeed
        ));
    }

    //run
    public void Run() {
        // Uses runSpeed with a fixed 3 instead of a random duration, then draws again from
        // randomChoice.
        StartCoroutine(RunStateImplements.RunState(this,
            (isThinking) => {},
            (type) => {
                SetNextState(randomChoice());
            },
            3f,
            runSpeed
        ));
    }

    //chase
    public void Chase(string chaseTargetViewId) {
        // The id may no longer resolve. A null target is still logged and passed on to ChaseState.
        var target = ScreenUtil.findWithNetworkId(chaseTargetViewId);

        Debug.Log("target is ... " + (target == null ? "null" : "not null"));

        // At a y scale of 2, breakRange is 30 and searchRange is 80, or 240 in MMO mode.
        float breakRange = base.gameObject.transform.localScale.y * 15f;
        float searchRange = base.gameObject.transform.localScale.y * 40f;

        if (OnlineManager.isMMOMode) {
            searchRange *= 3f;
        }

        StartCoroutine(BasicStateImplements.ChaseState(
            this,
            (isThinking) => {  },
            (type) => {
                // Type 0 returns to RandomWalk and type 1 attacks the same target id. Any other
                // type leaves the next state unchanged.
                if (type == 0) {
                    SetNextState(StateIds.RandomWalk);
                } else if (type == 1) {
                    SetNextState(StateIds.Attack, chaseTargetViewId);
                }
            },
            target, breakRange, searchRange, walkSpeed, float.MaxValue
        ));
    }

    //dead
    public void Dead() {
        // Both callbacks are empty, so this method queues no state after death.
        StartCoroutine(BasicStateImplements.DeadState(this,
            (isThinking) => {},
            (type) => {}
        ));
    }

    //attack
    public void Attack(string chaseTargetViewId) {
        // The attack range equals Chase's breakRange, 15 times the y scale, and the target is
        // looked up again from its id.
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
        // Each attack follow-up resolves the target from its id again, then returns to RandomWalk.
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
        // This object is passed both as the state pack and as a separate argument, together with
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
        // After eating, the enemy always goes back to RandomWalk.
        StartCoroutine(AttackStateImplements.EatState(this,
            (isThinking) => {},
            (type) => {
                SetNextState(StateIds.RandomWalk);
            }
        ));
    }

    public void Stagger() {
        // The callbacks are empty, so this method chooses no state after the stagger.
        StartCoroutine(BreakStateImplements.StaggerState(this,
            (isThinking) => {},
            (type) => {}
        ));
    }

    public void RightBreaking() {
        // Recovery uses weakPointLifeMax, restoreSpeed and the shared RESTORE_TIME_CONST, then
        // returns to RandomWalk, which restores the markers.
        StartCoroutine(BreakStateImplements.RightBreakingState(this,
            (isThinking) => {},
            (type) => {
                SetNextState(StateIds.RandomWalk);
            },
            this.weakPointLifeMax,
            this.restoreSpeed,
            BasicEnemy.RESTORE_TIME_CONST,
            walkSpeed
        ));
    }

    public void ExposeNeck() {
        // The neck stays exposed for neckExposingTime, after which the enemy goes to RandomWalk.
        StartCoroutine(BreakStateImplements.ExposeNeckState(this, 
            (isThinking) => {},
            (type) => {
                SetNextState(StateIds.RandomWalk);
            },
            this.neckExposingTime,
            false
        ));
    }

    /// <summary>
    /// Each state pack interface re-exposes BasicEnemy members to the state implementations by
    /// plain forwarding. A member a pack needs must be added separately to every pack that uses it.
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

    /// <summary>
    /// Transform is read-only in every pack because it forwards Unity's own component transform.
    /// </summary>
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
    /// BreakStatePack alone exposes the weak points, needBothToeBreak and isWalkToGoal, so break
    /// states can switch markers and read the goal mode.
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

    /// <summary>
    /// RunStatePack carries the same core members as BasicStatePack; this is the pack Run's
    /// RunStateImplements uses.
    /// </summary>
    void RunStatePack.ChangeAnimation(int animationType) {
        base.ChangeAnimation(animationType);
    }

    void RunStatePack.SetNextState(StateIds id, string[] args) {
        base.SetNextState(id, args);
    }

    StateIds RunStatePack.nextState {
        get {
            return this.nextState;
        }
        set {
            this.nextState = value;
        }
    }

    UnityEngine.Animator RunStatePack.animator {
        get {
            return this.animator;
        }
        set {
            this.animator = value;
        }
    }

    TitanNavigationComponent RunStatePack.titanNav {
        get {
            return this.titanNav;
        }
        set {
            this.titanNav = value;
        }
    }

    UnityEngine.Transform RunStatePack.transform {
        get {
            return base.transform;
        }
    }

    bool RunStatePack.isThinking {
        get {
            return isThinking;
        }
        set {
            this.isThinking = value;
        }
    }
}
