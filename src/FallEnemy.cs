/*
 * Runs an enemy that drops onto the player, as a state machine of coroutines started by its public
 * state methods. Each method hands a state helper a break-condition delegate and a next-state
 * delegate. The enemy idles, walks at random or toward the goal, and chases the local player once
 * seen. The chase hands over to FallAttack, and FallAttackFailed and FallAttackSucceed both lead
 * back to RandomWalk. A StateObserver maps scene triggers to Stagger, RightBreaking, ExposeNeck
 * and Dead while the instance is thinking. Walking, chasing and staggering states add a
 * gravity-free Rigidbody with frozen rotation; attack, break and death states remove it.
 */
using UnityEngine;
using System;

public class FallEnemy : BasicEnemy, BasicStatePack, AttackStatePack, BreakStatePack, FallStatePack
{
	/// <summary>
	/// Built in Awake and configured in setObserver from Start.
	/// </summary>
	private StateObserver observer;
	
	protected override void Awake()
	{
		base.Awake();
		
		// Only a thinking instance seeds its state machine, with Idle queued and the current state
		// forced to Null.
		if (isThinking)
		{
			SetNextState( StateIds.Idle );
			SetNowState( StateIds.Null, true );
		}
		
		observer = StateObserver.Create( this );
	}
	
	protected override void Start()
	{
		base.Start();
		
		setObserver ();

		// All three weak points get size 1, not just the neck.
		neck.size = 1f;
		righttoe.size = 1f;
		lefttoe.size = 1f;

		// Markers are restored before the corpse flags are taken, so the flags hold one enabled
		// toe and a disabled neck.
		allMarkerRestore ();

		//state corpse preparation
		state.neckEnabled = neck.enabled;
		state.lefttoeEnabled = lefttoe.enabled;
		state.righttoeEnabled = righttoe.enabled;
	}
	
	protected override void Update()
	{
		base.Update ();
		
		//Keep only the rotation around the Y axis so the enemy doesn't tip over
		//while falling towards the player
		transform.rotation = new Quaternion(0, transform.rotation.y, 0, transform.rotation.w);

	}
	/// <summary>
	/// Shows exactly one toe marker: the right toe when needBothToeBreak is true, otherwise the
	/// left. The neck is hidden. RightBreaking and ExposeNeck call this when they finish.
	/// </summary>
	public override void allMarkerRestore()
	{
		righttoe.enabled = needBothToeBreak;
		lefttoe.enabled = !needBothToeBreak;
		neck.enabled = false;
	}
	
	private void setObserver()
	{
		// The Damage rule also lists ExposeNeck in its second list, next to Dead; the other three
		// rules list only Dead.
		observer.Observe( trigger.IsTriggered( SceneTrigger.Trig.Damage ), delegate () {
			if ( isThinking )
			{
				SetNextState( StateIds.Stagger );
			}
		},
			new StateIds[]{ StateIds.Any }, new StateIds[]{ StateIds.Dead, StateIds.ExposeNeck }, StateIds.Null );

		// Breaking the right toe leads to RightBreaking, while breaking the left toe goes straight
		// to ExposeNeck.
		observer.Observe( trigger.IsTriggered( SceneTrigger.Trig.BreakRightToe ), delegate () {
			if ( isThinking )
			{
				SetNextState( StateIds.RightBreaking );
			}
		},
			new StateIds[]{ StateIds.Any }, new StateIds[]{ StateIds.Dead }, StateIds.Null );
		
		observer.Observe( trigger.IsTriggered( SceneTrigger.Trig.BreakLeftToe ), delegate () {
			if ( isThinking )
			{
				SetNextState( StateIds.ExposeNeck );
			}
		},
			new StateIds[]{ StateIds.Any }, new StateIds[]{ StateIds.Dead }, StateIds.Null );
		
		observer.Observe( trigger.IsTriggered( SceneTrigger.Trig.Kill ), delegate () {
			if ( isThinking )
			{
				SetNextState( StateIds.Dead );
			}
		},
			new StateIds[]{ StateIds.Any }, new StateIds[]{ StateIds.Dead }, StateIds.Null );
	}

	
	//Idle
	public void Idle()
	{
		// Idle gets a duration argument of 0 and then picks WalkTo or RandomWalk from
		// isWalkToGoal.
		setRigidBodyVisiblity( true );

		StartCoroutine( BasicStateImplements.IdleState (
			this,
			delegate( bool isThinking )
			{
				
			},
			delegate( int type )
			{
				if( isWalkToGoal )
				{
					SetNextState( StateIds.WalkTo );
				}
				else
				{
					SetNextState( StateIds.RandomWalk );
				}
			},
			0f ), false );
	}

	//Random Walk
	public void RandomWalk()
	{
		setRigidBodyVisiblity( true );

		//for fall enemy random player recognizance
		float findPlayerDistance = gameObject.transform.localScale.y * 30;
		float findPlayerAngle = 30f;

		//MMO mode needs larger area
		if(OnlineManager.isMMOMode){
			// In MMO mode the search widens: with a localScale.y of 1, a range of 30 at angle 30
			// becomes 90 at angle 75.
			findPlayerDistance *= 3;
			findPlayerAngle *= 2.5f;
		}

		
		StartCoroutine(BasicStateImplements.RandomWalkState(
			this,
			
			//break condition(break state)
			delegate(bool isThinking)
			{
				if (EnemyUtils.searchMyPlayer (this, findPlayerDistance, findPlayerAngle))
				{
					
					// The id is the MMO object id in MMO mode, otherwise the Photon view id as a
					// string.
					string targetId = ( OnlineManager.isMMOMode ) ? Player.myPlayer.mmoObject.objId : String.Empty + Player.myPlayer.photonView.viewID;
					
					SetNextState(
						StateIds.Chase
						,targetId

					);
				}
			},
			
			//next state change
			delegate(int type)
			{
				if( isWalkToGoal )
				{
					SetNextState( StateIds.WalkTo );
				}
				else
				{
					SetNextState( StateIds.RandomWalk );
				}

			},
			EnemyUtils.getRandomDuration(3f, 6f),
			walkSpeed
			, 360f
		), false );
	}

	//WalkTo
	public void WalkTo()
	{
		setRigidBodyVisiblity( true );
		
		//for fall enemy random player recognizance
		float findPlayerDistance = gameObject.transform.localScale.y * 30;
		// WalkTo keeps the base range and angle and has no MMO widening.
		float findPlayerAngle = 30f;
		
		
		StartCoroutine(BasicStateImplements.WalkToState(
			this,
			
			//break condition
			delegate(bool isThinking)
			{
				if( EnemyUtils.searchMyPlayer( this, findPlayerDistance, findPlayerAngle ) )
				{
					string targetId = ( OnlineManager.isMMOMode ) ? Player.myPlayer.mmoObject.objId : String.Empty + Player.myPlayer.photonView.viewID;
					
					SetNextState(
						StateIds.Chase
						, targetId
					);
				}
			},
			
			null,
			GameManager.manager.goal.transform.position,
			walkSpeed
			), false );
	}

	//Chase
	public void Chase( String chaseTargetViewId )
	{
		setRigidBodyVisiblity( true );

		// The lookup result is only logged as null or not null and is then passed to ChaseState as
		// is.
		GameObject target = ScreenUtil.findWithNetworkId( chaseTargetViewId );

		Debug.Log( "target is ... " + ( ( target == null ) ? "null" : "not null" ) );
		
		// With a localScale.y of 2, attackPossibleDistance is 30 and chaseEndDistance is 80, or
		// 240 in MMO mode.
		float attackPossibleDistance = gameObject.transform.localScale.y * 15;
		float chaseEndDistance = gameObject.transform.localScale.y * 40;

		if(OnlineManager.isMMOMode){
			chaseEndDistance *= 3f;
		}

		
		StartCoroutine(BasicStateImplements.ChaseState(
			this,
			
			//break condition
			delegate(bool isThinking)
			{
			},
			
			//next state change
			delegate(int type)
			{
				// Type 0 returns to RandomWalk and type 1 requests FallAttack on the same target
				// id.
				if( type == 0 )
				{
					SetNextState( StateIds.RandomWalk );
				}else if( type == 1 )
				{
					Debug.Log( "StateID Changed to Attack" );
					SetNextState( StateIds.FallAttack, chaseTargetViewId );
				}
			},
			
			target,
			attackPossibleDistance,
			chaseEndDistance,
			walkSpeed,
			float.MaxValue,
			false
		), false );
	}

	//called by Die(Then this script will take control over. Will.)
	public void Dead()
	{
		// The Rigidbody is removed before the death state runs, and neither callback requests
		// another state.
		setRigidBodyVisiblity( false );

		StartCoroutine( BasicStateImplements.DeadState(
			this,
			
			//break condition
			delegate(bool isThinking)
			{
			},
			
			//next state change
			delegate(int type)
			{
			}
		), false );
	}
	



	//FallAttack
	public void FallAttack( String chaseTargetViewId )
	{
		// No Rigidbody is attached during the fall, and fallAttackDistance is 20 times the height.
		// This next-state callback requests nothing itself.
		setRigidBodyVisiblity( false );
		
		float fallAttackDistance = gameObject.transform.localScale.y * 20;
		GameObject chaseTarget = ScreenUtil.findWithNetworkId( chaseTargetViewId );
		
		StartCoroutine(FallStateImplements.FallAttackState(
			this,
			
			//break condition
			delegate(bool isThinking)
			{
			},
			
			//next state change
			delegate(int type)
			{
			},
			chaseTarget,
			fallAttackDistance,
			this
		), false );
	}

	//FallAttackFailed
	public void FallAttackFailed( String chaseTargetViewId )
	{
		setRigidBodyVisiblity( false );
		
		GameObject chaseTarget = ScreenUtil.findWithNetworkId( chaseTargetViewId );
		
		StartCoroutine(FallStateImplements.FallAttackFailedState(
			this,
			
			//break condition
			delegate(bool isThinking)
			{
			},
			
			//next state change
			delegate(int type)
			{
				// A failed fall ends in RandomWalk, like a successful one.
				SetNextState( StateIds.RandomWalk );
			},
			chaseTarget
		), false );
	}

	//FallAttackSucceed
	public void FallAttackSucceed( String chaseTargetViewId )
	{
		setRigidBodyVisiblity( false );
		
		GameObject chaseTarget = ScreenUtil.findWithNetworkId( chaseTargetViewId );
		
		// Besides the target, the success state gets this enemy and attackPoint.
		StartCoroutine(FallStateImplements.FallAttackSucceedState(
			this,
			
			//break condition
			delegate(bool isThinking)
			{
			},
			
			//next state change
			delegate(int type)
			{
				SetNextState( StateIds.RandomWalk );
			},
			this,
			attackPoint,
			chaseTarget
		), false );
	}
	
	//Stagger
	public void Stagger()
	{
		// Stagger keeps the Rigidbody, and its next-state callback is empty.
		setRigidBodyVisiblity( true );

		StartCoroutine(BreakStateImplements.StaggerState(
			this,
			
			//break condition
			delegate(bool isThinking)
			{
				
			},
			
			//next state change
			delegate(int type)
			{
			}
		), false );
	}
	//RightBreaking
	public void RightBreaking()
	{
		setRigidBodyVisiblity( false );

		// The helper receives weakPointLifeMax, restoreSpeed, RESTORE_TIME_CONST and walkSpeed.
		// When it finishes, the toe markers are reset and the enemy walks at random again.
		StartCoroutine(BreakStateImplements.RightBreakingState(
			this,
			
			//break condition
			delegate(bool isThinking)
			{
			},
			
			//next state change
			delegate(int type)
			{
				allMarkerRestore ();
				SetNextState( StateIds.RandomWalk );
			},
			
			weakPointLifeMax,
			restoreSpeed,
			RESTORE_TIME_CONST,
			walkSpeed

		), false );
	}
	
	//ExposeNeck
	public void ExposeNeck()
	{
		setRigidBodyVisiblity( false );

		StartCoroutine(BreakStateImplements.ExposeNeckState(
			this,
			
			//break condition
			delegate(bool isThinking)
			{
			},
			
			//next state change
			delegate(int type)
			{
				// Restoring hides the neck again and shows one toe before RandomWalk is requested.
				allMarkerRestore ();
				SetNextState( StateIds.RandomWalk );
			},
			neckExposingTime,
			false
		), false );
	}

	/// <summary>
	/// Adds a Rigidbody only if none is attached, with gravity off and rotation frozen, and
	/// destroys an attached one when visible is false. Repeated calls with the same value change
	/// nothing.
	/// </summary>
	private void setRigidBodyVisiblity( bool visible )
	{
		if( visible )
		{
			if( GetComponent<Rigidbody>() == null )
			{
				Rigidbody rb = gameObject.AddComponent<Rigidbody>();
				rb.useGravity = false;
				rb.freezeRotation = true;
			}
		}
		else if( GetComponent<Rigidbody>() != null )
		{
			Destroy( GetComponent<Rigidbody>() );
		}
	}







	/// <summary>
	/// These explicit interface members forward to inherited fields and methods for the state
	/// helpers. FallStatePack additionally exposes photonView to the fall helpers.
	/// </summary>
	void BasicStatePack.ChangeAnimation( int animationType ){ ChangeAnimation( animationType ); }
	void BasicStatePack.SetNextState( StateIds id, params string[] args ){ SetNextState( id, args ); }
	
	
	StateIds BasicStatePack.nextState
	{
		get { return nextState; }
		
		set { nextState = value; }
	}
	
	Animator BasicStatePack.animator
	{
		get { return animator; }
		
		set { animator = value; }
	}
	
	TitanNavigationComponent BasicStatePack.titanNav
	{
		get { return titanNav; }
		
		set { titanNav = value; }
	}
	
	Transform BasicStatePack.transform
	{
		get { return base.transform; }
	}
	
	bool BasicStatePack.isThinking
	{
		get { return isThinking; }
		
		set { isThinking = value; }
	}
	
	void AttackStatePack.ChangeAnimation( int animationType ){ ChangeAnimation( animationType ); }
	void AttackStatePack.SetNextState( StateIds id, params string[] args ){ SetNextState( id, args ); }
	
	
	StateIds AttackStatePack.nextState
	{
		get { return nextState; }
		
		set { nextState = value; }
	}
	
	Animator AttackStatePack.animator
	{
		get { return animator; }
		
		set { animator = value; }
	}
	
	TitanNavigationComponent AttackStatePack.titanNav
	{
		get { return titanNav; }
		
		set { titanNav = value; }
	}
	
	Transform AttackStatePack.transform
	{
		get { return base.transform; }
	}
	
	PhotonView AttackStatePack.photonView
	{
		get { return photonView; }
		
		set { photonView = value; }
	}
	
	bool AttackStatePack.isThinking
	{
		get { return isThinking; }
		
		set { isThinking = value; }
	}
	void BreakStatePack.ChangeAnimation( int animationType ){ ChangeAnimation( animationType ); }

	void BreakStatePack.SetNextState( StateIds id, params string[] args ){ SetNextState( id, args ); }
	
	
	StateIds BreakStatePack.nextState
	{
		get { return nextState; }
		
		set { nextState = value; }
	}
	
	Animator BreakStatePack.animator
	{
		get { return animator; }
		
		set { animator = value; }
	}
	
	bool BreakStatePack.needBothToeBreak
	{
		get { return needBothToeBreak; }
		
		set { needBothToeBreak = value; }
	}
	
	BasicEnemy.WeakPoint BreakStatePack.neck
	{
		get { return neck; }
		
		set { neck = value; }
	}
	
	BasicEnemy.WeakPoint BreakStatePack.lefttoe
	{
		get { return lefttoe; }
		
		set { lefttoe = value; }
	}
	
	BasicEnemy.WeakPoint BreakStatePack.righttoe
	{
		get { return righttoe; }
		
		set { righttoe = value; }
	}
	
	Transform BreakStatePack.transform
	{
		get { return base.transform; }
	}
	
	TitanNavigationComponent BreakStatePack.titanNav
	{
		get { return titanNav; }
		
		set { titanNav = value; }
	}
	
	bool BreakStatePack.isWalkToGoal
	{
		get { return isWalkToGoal; }
		
		set { isWalkToGoal = value; }
	}
	
	bool BreakStatePack.isThinking
	{
		get { return isThinking; }
		
		set { isThinking = value; }
	}
	void FallStatePack.ChangeAnimation( int animationType ){ ChangeAnimation( animationType ); }
	
	void FallStatePack.SetNextState( StateIds id, params string[] args ){ SetNextState( id, args ); }
	
	
	StateIds FallStatePack.nextState
	{
		get { return nextState; }
		
		set { nextState = value; }
	}
	
	Animator FallStatePack.animator 
	{
		get { return animator; }
		
		set { animator = value; }
	}
	
	TitanNavigationComponent FallStatePack.titanNav
	{
		get { return titanNav; }
		
		set { titanNav = value; }
	}
	
	Transform FallStatePack.transform
	{
		get { return base.transform; }
	}
	
	PhotonView FallStatePack.photonView
	{
		get { return photonView; }
		
		set { photonView = value; }
	}
	
	bool FallStatePack.isThinking
	{
		get { return isThinking; }
		
		set { isThinking = value; }
	}
}
