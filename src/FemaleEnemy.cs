/*
 * Runs one enemy's behaviour as a chain of states, each started as a coroutine from
 * BasicStateImplements, FemaleStateImplements or BreakStateImplements. Every state method passes
 * two callbacks: a break condition that may pick an early next state (usually a punch when the
 * player is close and above), and a loop-broken handler that maps the coroutine's end code to the
 * next state. A StateObserver created in Awake and filled in Start turns scene triggers (damage,
 * toe breaks, kill) into forced state changes. The weak-point markers, a counter that decides when
 * a stagger turns into a counter attack, and the four explicit state-pack interfaces all work on
 * fields inherited from BasicEnemy.
 */
using System;
using UnityEngine;

public class FemaleEnemy : BasicEnemy, BasicStatePack, AttackStatePack, BreakStatePack, FemaleStatePack
{
    /// <summary>
    /// Created in Awake and filled in setObserver during Start, so Awake must run first or
    /// setObserver would work on a null observer.
    /// </summary>
    private StateObserver observer;

    // sound
    public GameObject snd_swing_prehab;
    /// <summary>
    /// Built in Start from snd_swing_prehab and parented to this enemy so the sound follows it.
    /// Both attack states play it when they begin.
    /// </summary>
    private AudioSource snd_swing;

    // common
    int damagesToCounterAttack;
    /// <summary>
    /// Public copy of damagesToCounterAttack. Both writers update it along with the private
    /// counter.
    /// </summary>
    public int debug_damegesToCounterAttack;

    /// <summary>
    /// Hit effect for the punch. Emission is turned off in Start and again when RandomWalk, Chase
    /// or FemaleSideStep begins, and FemalePunchAttack hands it to the punch coroutine.
    /// </summary>
    ParticleSystem spark_hand { get; set; } 
    ParticleSystem spark_leg { get; set; }

    protected override void Awake()
    {
        base.Awake();
        if (isThinking)
        {
            // A thinking enemy starts with RandomWalk queued and the current state set to Null, so
            // the first state change starts the random walk.
            SetNextState(StateIds.RandomWalk);
            SetNowState(StateIds.Null, true);
        }
        observer = StateObserver.Create(this);
    }

    protected override void Start()
    {
        base.Start();

        setObserver();
       
        // The sizes are set before allMarkerRestore, so the enabled flags copied into state just
        // below already reflect the restored layout.
        neck.size = 1f;
        righttoe.size = 1f;
        lefttoe.size = 1f;
        allMarkerRestore();

        state.neckEnabled = neck.enabled;
        state.lefttoeEnabled = lefttoe.enabled;
        state.righttoeEnabled = righttoe.enabled;

        // findObject searches under this transform by name. GetComponent runs directly on its
        // result, so both particle children must exist.
        spark_hand = Player.findObject(transform, "ParticlePunch").GetComponent<ParticleSystem>();
        spark_leg = Player.findObject(transform, "ParticleKick").GetComponent<ParticleSystem>();
        spark_hand.enableEmission = false;
        spark_leg.enableEmission = false;

        snd_swing = ((GameObject)GameObject.Instantiate(snd_swing_prehab, transform.position, Quaternion.identity)).GetComponent<AudioSource>();
        snd_swing.gameObject.name = "snd_swing";
        snd_swing.transform.parent = transform;

        // Sets the first stagger budget so the counter is not zero when the first stagger arrives.
        updateDamagesToCounterAttack();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Resets the weak points. The right toe is active only when needBothToeBreak is set, and the
    /// left toe only when it is not, so exactly one toe is targetable and the neck stays hidden.
    /// With both toes needed, breaking the right one leads to RightBreaking; breaking the left one
    /// leads to ExposeNeck.
    /// </summary>
    public override void allMarkerRestore()
    {
        righttoe.enabled = needBothToeBreak;
        lefttoe.enabled = !needBothToeBreak;
        neck.enabled = false;
    }

    private void setObserver()
    {
        // Each rule below is registered with the lists StateIds.Any and StateIds.Dead, and its
        // callback changes state only while isThinking is true.
        observer.Observe(trigger.IsTriggered(SceneTrigger.Trig.Damage), () =>
        {
            if (isThinking)
            {
                SetNextState(StateIds.Stagger);
            }
        }, new StateIds[]{ StateIds.Any }, new StateIds[]{StateIds.Dead});

        observer.Observe(trigger.IsTriggered(SceneTrigger.Trig.BreakRightToe), () =>
        {
            if (isThinking)
            {
                SetNextState(StateIds.RightBreaking);
            }
        }, new StateIds[]{ StateIds.Any }, new StateIds[]{StateIds.Dead});

        observer.Observe(trigger.IsTriggered(SceneTrigger.Trig.BreakLeftToe), () =>
        {
            if (isThinking)
            {
                SetNextState(StateIds.ExposeNeck);
            }
        }, new StateIds[] { StateIds.Any }, new StateIds[] { StateIds.Dead });

        observer.Observe(trigger.IsTriggered(SceneTrigger.Trig.Kill), () =>
        {
            if (isThinking)
            {
                // Remaining kills. For example, needToKill_times 3 with dameged_times 3 gives 0,
                // so the enemy dies. With dameged_times 2 it gives 1, so the markers are reset and
                // the enemy staggers.
                int leftNum = needToKill_times - dameged_times;
                if (leftNum == 0)
                {
                    SetNextState(StateIds.Dead);
                }
                else
                {
                    // Markers are reset before the stagger so the next round again exposes a
                    // single toe and hides the neck.
                    allMarkerRestore();
                    SetNextState(StateIds.Stagger);
                }
            }
        }, new StateIds[] { StateIds.Any }, new StateIds[] { StateIds.Dead });
    }

    #region process
    public void Idle()
    {
        // The break condition is empty, so Idle only ends through the loop-broken handler. That
        // handler goes to WalkTo when isWalkToGoal is set and to RandomWalk otherwise.
        StartCoroutine(BasicStateImplements.IdleState(this,
            (BreakCondition)((isThinking) =>
            {
            }),

            (OnLoopBroken)((type) =>
            {
                if (isWalkToGoal)
                {
                    SetNextState(StateIds.WalkTo);
                }
                else
                {
                    SetNextState(StateIds.RandomWalk);
                }
            })));
    }

    public void RandomWalk()
    {
        spark_hand.enableEmission = false;
        spark_leg.enableEmission = false;

        // The search range scales with the enemy's height scale. For example, localScale.y 2 gives
        // 180, and MMO mode doubles that to 360 while widening the angle from 70 to 77.
        float findPlayerDistance = gameObject.transform.localScale.y * 90f;
        float findPlayerAngle = 70f;
        if (OnlineManager.isMMOMode)
        {
            findPlayerDistance *= 2f;
            findPlayerAngle *= 1.1f;
        }
        StartCoroutine(BasicStateImplements.RandomWalkState(this,
            (BreakCondition)((isThinking) =>
            {
                if (EnemyUtils.searchMyPlayer(this, findPlayerDistance, findPlayerAngle))
                {
                    // The chase target is passed on as a string id. In MMO mode it is the player's
                    // mmoObject.objId, otherwise the Photon viewID as decimal text. Chase later
                    // resolves it with ScreenUtil.findWithNetworkId.
                    string viewid;
                    if (OnlineManager.isMMOMode)
                    {
                        viewid = Player.myPlayer.mmoObject.objId;
                    }
                    else
                    {
                        viewid = "" + Player.myPlayer.photonView.viewID;
                    }
                    SetNextState(StateIds.Chase, viewid);
                }
            }),

            (OnLoopBroken)((type) =>
            {
                if (isWalkToGoal)
                {
                    SetNextState(StateIds.WalkTo);
                }
                else
                {
                    SetNextState(StateIds.RandomWalk);
                }
            }),

            EnemyUtils.getRandomDuration(3f, 6f), walkSpeed, 360f));
    }

    public void Chase(string chaseTargetViewId)
    {
        spark_hand.enableEmission = false;
        spark_leg.enableEmission = false;

        Debug.Log("target id = " + chaseTargetViewId);
        GameObject target = ScreenUtil.findWithNetworkId(chaseTargetViewId);
        // A missing target is only logged and is still passed to the coroutine as null.
        if (target == null)
        {
            Debug.LogWarning("[Chase] TARGET IS NULL");
        }

        float STOP_DIS = gameObject.transform.localScale.y * 35f;
        float lostDistance = gameObject.transform.localScale.y * 95f;
        float findPlayerDistance = gameObject.transform.localScale.y * 22f;
        float findPlayerAngle = 90f;

        // Computed once when the state starts, and the lambda below captures this value. The punch
        // therefore depends on the player's height at entry, not at each check. With localScale.y
        // 1, the player must be more than 4.8 units above this enemy's position.
        bool inPunchRegion = (Player.myPlayer.transform.position.y > transform.position.y + transform.localScale.y * 9.6f * 0.5f);

        // Only the lost distance is doubled in MMO mode. The stop distance and the punch search
        // range stay the same.
        if (OnlineManager.isMMOMode)
        {
            lostDistance *= 2f;
        }

        StartCoroutine(BasicStateImplements.ChaseState(this,
            (BreakCondition)((isThinking) =>
            {
                if (EnemyUtils.searchMyPlayer(this, findPlayerDistance, findPlayerAngle) && inPunchRegion)
                {
                    string playerId;
                    if (OnlineManager.isMMOMode)
                    {
                        playerId = Player.myPlayer.mmoObject.objId;
                    }
                    else
                    {
                        playerId = "" + Player.myPlayer.photonView.viewID;
                    }

                    SetNextState(StateIds.FemalePunchAttack, playerId);
                }
            }),

            (OnLoopBroken)((type) =>
            {
                // End code 0 sends the enemy back to random walking and code 1 moves on to
                // FemaleSideStep on the same target. Any other code sets no next state here.
                if (type == 0)
                {
                    SetNextState(StateIds.RandomWalk);
                }
                else if (type == 1)
                {
                    Debug.Log("StateID Changed to SideStep");
                    SetNextState(StateIds.FemaleSideStep, chaseTargetViewId);
                }
            }),

            target, STOP_DIS, lostDistance, runSpeed, float.MaxValue, true));
    }

    public void FemaleSideStep(string chaseTargetViewId)
    {
        spark_hand.enableEmission = false;
        spark_leg.enableEmission = false;

        Debug.Log("target id = " + chaseTargetViewId);
        GameObject target = ScreenUtil.findWithNetworkId(chaseTargetViewId);
        if (target == null)
        {
            Debug.LogWarning("[SideStep] TARGET IS NULL");
        }

        // All distances scale with localScale.y except the side-step speed, which is a fixed 22.
        // For example, scale 2 gives a destination distance of 36 and a lost distance of 100.
        float DESTINATION_DIS = gameObject.transform.localScale.y * 18f;
        float findPlayerDistance = gameObject.transform.localScale.y * 22f;
        float lostDistance = gameObject.transform.localScale.y * 50f;
        float sideStepSpeed = 22f;
        float findPlayerAngle = 90f;

        // Same one-time height test as in Chase, captured when the state starts.
        bool inPunchRegion = (Player.myPlayer.transform.position.y > transform.position.y + transform.localScale.y * 9.6f * 0.5f);

        StartCoroutine(FemaleStateImplements.FemaleSideStepState(this,
            (BreakCondition)((isThinking) =>
            {
                if (EnemyUtils.searchMyPlayer(this, findPlayerDistance, findPlayerAngle) && inPunchRegion)
                {
                    string playerId;
                    if (OnlineManager.isMMOMode)
                    {
                        playerId = Player.myPlayer.mmoObject.objId;
                    }
                    else
                    {
                        playerId = "" + Player.myPlayer.photonView.viewID;
                    }

                    SetNextState(StateIds.FemalePunchAttack, playerId);
                }
            }),

            (OnLoopBroken)((type) =>
            {
                // End code 0 returns to the normal Chase and code 1 escalates to ChaseQuikly.
                // Together with ChaseQuikly's kick and the kick's return to Chase, this forms the
                // loop Chase, side step, quick chase, kick, Chase.
                if (type == 0)
                {
                    SetNextState(StateIds.Chase, chaseTargetViewId);
                }
                else if (type == 1)
                {
                    Debug.Log("StateID Changed to Attack");
                    SetNextState(StateIds.ChaseQuikly, chaseTargetViewId);
                }
            }),

            target, DESTINATION_DIS, lostDistance, walkSpeed, sideStepSpeed));
    }

    public void ChaseQuikly(string chaseTargetViewId)
    {
        // Unlike Chase and FemaleSideStep, this state leaves the spark emission as it is. It is
        // also entered directly from Stagger as the counter attack.
        GameObject target = ScreenUtil.findWithNetworkId(chaseTargetViewId);
        if (target == null)
        {
            Debug.LogWarning("[Chase] TARGET IS NULL");
        }

        // Tighter than Chase: stop at 10 and lose the target at 30 times localScale.y, run at six
        // times runSpeed, and use an attack distance of 3.
        float STOP_DIS = gameObject.transform.localScale.y * 10f;
        float lostDistance = gameObject.transform.localScale.y * 30f;
        float attackDistance = 3f;
        float findPlayerDistance = gameObject.transform.localScale.y * 22f;
        float findPlayerAngle = 90f;

        bool inPunchRegion = (Player.myPlayer.transform.position.y > transform.position.y + transform.localScale.y * 9.6f * 0.5f);

        StartCoroutine(BasicStateImplements.ChaseState(this,
            (BreakCondition)((isThinking) =>
            {
                if (EnemyUtils.searchMyPlayer(this, findPlayerDistance, findPlayerAngle) && inPunchRegion)
                {
                    string playerId;
                    if (OnlineManager.isMMOMode)
                    {
                        playerId = Player.myPlayer.mmoObject.objId;
                    }
                    else
                    {
                        playerId = "" + Player.myPlayer.photonView.viewID;
                    }

                    SetNextState(StateIds.FemalePunchAttack, playerId);
                }
            }),

            (OnLoopBroken)((type) =>
            {
                // End codes 0 and 2 fall back to the side step and code 1 starts the kick. Any
                // other code sets no next state.
                if (type == 0)
                {
                    SetNextState(StateIds.FemaleSideStep, chaseTargetViewId);
                }
                else if (type == 1)
                {
                    Debug.Log("StateID Changed to KickAttack");
                    SetNextState(StateIds.FemaleKickAttack, chaseTargetViewId);
                }
                else if (type == 2)
                {
                    SetNextState(StateIds.FemaleSideStep, chaseTargetViewId);
                }
            }),

            target, STOP_DIS, lostDistance, runSpeed * 6f, attackDistance, true));
    }

    public void Dead()
    {
        // Both callbacks are empty, so this state picks no next state itself.
        StartCoroutine(BasicStateImplements.DeadState(this,
            (BreakCondition)((isThinking) =>
            {
            }),

            (OnLoopBroken)((type) =>
            {
            })));
    }

    public void FemaleKickAttack(string chaseTargetViewId)
    {
        // Reach of the kick, 12 times localScale.y, which is shorter than the punch's 18.
        float playerDistance = gameObject.transform.localScale.y * 12;

        GameObject target = ScreenUtil.findWithNetworkId(chaseTargetViewId);

        // The swing sound starts when the attack state begins, before its coroutine runs.
        snd_swing.Play();

        StartCoroutine(FemaleStateImplements.FemaleKickAttackState(this,
        (BreakCondition)((isThinking) =>
        {
        }),

        (OnLoopBroken)((type) =>
        {
            // Whatever end code the kick returns, the enemy goes back to chasing the same target
            // id.
            SetNextState(StateIds.Chase, chaseTargetViewId);
        }),

        target, playerDistance, this, attackPoint, spark_leg));
    }

    public void FemalePunchAttack(string chaseTargetViewId)
    {
        // Reach of the punch, 18 times localScale.y.
        float playerDistance = gameObject.transform.localScale.y * 18;

        GameObject target = ScreenUtil.findWithNetworkId(chaseTargetViewId);

        snd_swing.Play();

        StartCoroutine(FemaleStateImplements.FemalePunchState(this,
        (BreakCondition)((isThinking) =>
        {
        }),

        (OnLoopBroken)((type) =>
        {
            // As with the kick, the enemy returns to Chase whatever the end code.
            SetNextState(StateIds.Chase, chaseTargetViewId);
        }),

        target, playerDistance, this, attackPoint, spark_hand));
    }

    public void Stagger()
    {
        // Decrement first, then test. For example, with a budget of 3, the first two staggers
        // leave 2 and 1 and return false. The third reaches 0, so doCounter is true and a new
        // budget of 3 to 5 is drawn at once.
        decrimentDamagesToCounterAttackTimes();
        bool doCounter = doCounterAttack();
        if (doCounter)
        {
            updateDamagesToCounterAttack();
        }
        StartCoroutine(BreakStateImplements.StaggerState(this,
            (BreakCondition)((isThinking) =>
            {
                // A counter attack needs both a due counter and the player within 25 times
                // localScale.y. The 1000 degree angle does not restrict direction. If the player
                // is out of range, the due counter is used up anyway, since the budget was already
                // reset.
                if (EnemyUtils.searchMyPlayer(this, gameObject.transform.localScale.y * 25f, 1000f) && doCounter)
                {
                    Debug.Log("[Female enemy] counter attack");
                    string playerId;
                    if (OnlineManager.isMMOMode)
                    {
                        playerId = Player.myPlayer.mmoObject.objId;
                    }
                    else
                    {
                        playerId = "" + Player.myPlayer.photonView.viewID;
                    }

                    SetNextState(StateIds.ChaseQuikly, playerId);
                }
            }),

            (OnLoopBroken)((type) =>
            {
            })));
    }

    private void decrimentDamagesToCounterAttackTimes()
    {
        damagesToCounterAttack--;
        debug_damegesToCounterAttack = damagesToCounterAttack;
    }

    private void updateDamagesToCounterAttack()
    {
        // The int overload of Random.Range excludes its upper bound, so the result is 3, 4 or 5.
        // The cast does not change it.
        damagesToCounterAttack = (int)(UnityEngine.Random.Range(3, 6));
        debug_damegesToCounterAttack = damagesToCounterAttack;
    }

    private bool doCounterAttack()
    {
        // Uses <= so a counter pushed below zero still counts as due.
        return (damagesToCounterAttack <= 0);
    }

    public void RightBreaking()
    {
        StartCoroutine(
            BreakStateImplements.RightBreakingState(
                this,
                (BreakCondition)((isThinking) =>
                {
                }),

                (OnLoopBroken)((type) =>
                {
                    // After a right-toe break the markers are reset and the enemy wanders again.
                    allMarkerRestore();
                    SetNextState(StateIds.RandomWalk);
                }),
                weakPointLifeMax, restoreSpeed, RESTORE_TIME_CONST, walkSpeed
            )
        );
    }

    public void ExposeNeck()
    {
        // True while more than one kill is still needed. For example, 3 needed and 1 dealt gives
        // 2, which is true. 3 needed and 2 dealt gives 1, which is false.
        bool thisIsFirst = ((needToKill_times - dameged_times) > 1);

        StartCoroutine(
            BreakStateImplements.ExposeNeckState(
                this,
                (BreakCondition)((isThinking) =>
                {
                }),

                (OnLoopBroken)((type) =>
                {
                    // When the neck exposure ends without a kill, the markers are reset to one toe
                    // and the enemy goes back to wandering.
                    allMarkerRestore();
                    SetNextState(StateIds.RandomWalk);
                }),
                neckExposingTime, thisIsFirst
            )
        );
    }
    #endregion

    #region StatePack

    /// <summary>
    /// Each of the four interface regions forwards its members straight to the members inherited
    /// from BasicEnemy, so each state implementation reads and writes the same nextState, animator,
    /// titanNav and isThinking as this class.
    /// </summary>
    void BasicStatePack.ChangeAnimation(int animationType)
    {
        ChangeAnimation(animationType);
    }

    void BasicStatePack.SetNextState(StateIds id, params string[] args)
    {
        SetNextState(id, args);
    }

    StateIds BasicStatePack.nextState
    {
        get
        {
            return nextState;
        }
        set
        {
            nextState = value;
        }
    }

    Animator BasicStatePack.animator
    {
        get
        {
            return animator;
        }
        set
        {
            animator = value;
        }
    }

    TitanNavigationComponent BasicStatePack.titanNav
    {
        get
        {
            return titanNav;
        }
        set
        {
            titanNav = value;
        }
    }

    Transform BasicStatePack.transform
    {
        get
        {
            return transform;
        }
    }

    bool BasicStatePack.isThinking
    {
        get
        {
            return isThinking;
        }
        set
        {
            isThinking = value;
        }
    }
    #endregion
    #region Attack statepack
    /// <summary>
    /// The attack pack adds photonView on top of the basic members.
    /// </summary>
    void AttackStatePack.ChangeAnimation(int animationType)
    {
        ChangeAnimation(animationType);
    }

    void AttackStatePack.SetNextState(StateIds id, params string[] args)
    {
        SetNextState(id, args);
    }

    StateIds AttackStatePack.nextState
    {
        get
        {
            return nextState;
        }
        set
        {
            nextState = value;
        }
    }

    Animator AttackStatePack.animator
    {
        get
        {
            return animator;
        }
        set
        {
            animator = value;
        }
    }

    TitanNavigationComponent AttackStatePack.titanNav
    {
        get
        {
            return titanNav;
        }
        set
        {
            titanNav = value;
        }
    }

    Transform AttackStatePack.transform
    {
        get
        {
            return transform;
        }
    }

    PhotonView AttackStatePack.photonView
    {
        get
        {
            return photonView;
        }
        set
        {
            photonView = value;
        }
    }

    bool AttackStatePack.isThinking
    {
        get
        {
            return isThinking;
        }
        set
        {
            isThinking = value;
        }
    }
    #endregion
    #region break statepack
    void BreakStatePack.ChangeAnimation(int animationType)
    {
        ChangeAnimation(animationType);
    }

    void BreakStatePack.SetNextState(StateIds id, params string[] args)
    {
        SetNextState(id, args);
    }

    StateIds BreakStatePack.nextState
    {
        get
        {
            return nextState;
        }
        set
        {
            nextState = value;
        }
    }

    Animator BreakStatePack.animator
    {
        get
        {
            return animator;
        }
        set
        {
            animator = value;
        }
    }

    /// <summary>
    /// Only the break pack exposes the weak points and needBothToeBreak, so break states can change
    /// which marker is active.
    /// </summary>
    bool BreakStatePack.needBothToeBreak
    {
        get
        {
            return needBothToeBreak;
        }
        set
        {
            needBothToeBreak = value;
        }
    }

    WeakPoint BreakStatePack.neck
    {
        get
        {
            return neck;
        }
        set
        {
            neck = value;
        }
    }

    WeakPoint BreakStatePack.lefttoe
    {
        get
        {
            return lefttoe;
        }
        set
        {
            lefttoe = value;
        }
    }

    WeakPoint BreakStatePack.righttoe
    {
        get
        {
            return righttoe;
        }
        set
        {
            righttoe = value;
        }
    }

    Transform BreakStatePack.transform
    {
        get
        {
            return transform;
        }
    }

    TitanNavigationComponent BreakStatePack.titanNav
    {
        get
        {
            return titanNav;
        }
        set
        {
            titanNav = value;
        }
    }

    /// <summary>
    /// Lets break states read and change isWalkToGoal, which Idle and RandomWalk test when choosing
    /// between WalkTo and RandomWalk.
    /// </summary>
    bool BreakStatePack.isWalkToGoal
    {
        get
        {
            return isWalkToGoal;
        }
        set
        {
            isWalkToGoal = value;
        }
    }

    bool BreakStatePack.isThinking
    {
        get
        {
            return isThinking;
        }
        set
        {
            isThinking = value;
        }
    }
    #endregion

    #region female statePack
    /// <summary>
    /// Has the same members as the attack pack, for the FemaleStateImplements coroutines (side
    /// step, kick and punch).
    /// </summary>
    void FemaleStatePack.ChangeAnimation(int animationType)
    {
        ChangeAnimation(animationType);
    }

    void FemaleStatePack.SetNextState(StateIds id, params string[] args)
    {
        SetNextState(id, args);
    }

    StateIds FemaleStatePack.nextState
    {
        get
        {
            return nextState;
        }
        set
        {
            nextState = value;
        }
    }

    Animator FemaleStatePack.animator
    {
        get
        {
            return animator;
        }
        set
        {
            animator = value;
        }
    }

    TitanNavigationComponent FemaleStatePack.titanNav
    {
        get
        {
            return titanNav;
        }
        set
        {
            titanNav = value;
        }
    }

    Transform FemaleStatePack.transform
    {
        get
        {
            return transform;
        }
    }

    PhotonView FemaleStatePack.photonView
    {
        get
        {
            return photonView;
        }
        set
        {
            photonView = value;
        }
    }

    bool FemaleStatePack.isThinking
    {
        get
        {
            return isThinking;
        }
        set
        {
            isThinking = value;
        }
    }
    #endregion
}
