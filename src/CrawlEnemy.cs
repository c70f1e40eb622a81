/*
 * Runs a crawling enemy as a state machine. Each public state method starts a coroutine from a
 * shared state helper and passes itself, a break-condition delegate and a next-state delegate that
 * picks the following state through SetNextState. The usual path is Idle to RandomWalk, then to
 * CrawlChase once the local player is sighted, and from there to CrawlExposeNeck or CrawlAttack,
 * which both return to wandering or idling. A StateObserver, built in Awake and wired in Start,
 * requests Dead when the Kill trigger fires. The four state-pack interfaces are implemented
 * explicitly at the end so the helpers can reach inherited members.
 */
using UnityEngine;
using System;
using ExitGames.Client.Photon;

public class CrawlEnemy : BasicEnemy, BasicStatePack, AttackStatePack, BreakStatePack, CrawlStatePack
{

	/// <summary>
	/// Created in Awake and given its trigger rule in setObserver from Start, so it must exist
	/// before Start runs.
	/// </summary>
	private StateObserver observer;

	protected override void Awake()
	{
		base.Awake();

		// Only a thinking instance seeds its state machine: Idle is queued as the next state while
		// the current state is forced to Null.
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

		neck.size = 1f;

		// Markers are hidden before the corpse flags are copied, so the flags record the restored
		// values, which are all false here.
		allMarkerRestore ();

		//state corpse preparation
		state.neckEnabled = neck.enabled;
		state.lefttoeEnabled = lefttoe.enabled;
		state.righttoeEnabled = righttoe.enabled;
	}

	protected override void Update()
	{
		base.Update ();
	}

	/// <summary>
	/// Hides all three weak-point markers. The neck marker is switched on in CrawlChase and stays
	/// on until CrawlAttack or CrawlExposeNeck finishes and calls this again.
	/// </summary>
	public override void allMarkerRestore()
	{
		lefttoe.enabled = false;
		righttoe.enabled = false;
		neck.enabled = false;
	}

	private void setObserver()
	{
		// The Kill rule is observed from Any state with Dead in its second list, and it only
		// requests Dead while this instance is thinking.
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
		allMarkerRestore ();
		// Idle gets a duration argument of 3 and always continues to RandomWalk, whatever type is
		// reported; isWalkToGoal is not consulted here.
		StartCoroutine( BasicStateImplements.IdleState (
			this,
			delegate( bool isThinking )
			{
				
			},
			delegate( int type )
			{
				SetNextState( StateIds.RandomWalk );
			},
			3f ), false );
	}

	//Random Walk
	public void RandomWalk()
	{
		// Sight range scales with height: a localScale.y of 2 gives 80 units, or 800 in MMO mode,
		// at an angle of 150.
		float findPlayerDistance = gameObject.transform.localScale.y * 40;
		float findPlayerAngle = 150f;
		//MMO mode needs larger area
		if(OnlineManager.isMMOMode){
			findPlayerDistance *= 10;

		}

		allMarkerRestore ();
		// Crawling walks at a fifth of walkSpeed for a random duration between 3 and 6.
		StartCoroutine(BasicStateImplements.RandomWalkState(
			this,

			//break condition(break state)
			delegate(bool isThinking)
			{
				// The player must be both found and on the ground before CrawlChase is requested.
				if(EnemyUtils.searchMyPlayer(this, findPlayerDistance, findPlayerAngle) && Player.myPlayer.isOnGround){

					// In MMO mode the id is the MMO object id; otherwise it is the Photon view id
					// turned into a string, so view 1001 becomes "1001". The chase resolves it
					// again with ScreenUtil.findWithNetworkId.
					string targetId = ( OnlineManager.isMMOMode ) ? Player.myPlayer.mmoObject.objId : String.Empty + Player.myPlayer.photonView.viewID;

					SetNextState(
						StateIds.CrawlChase
						, targetId

					);
				}
			},

			//next state change
			delegate(int type)
			{
				// When the walk ends, goal-bound enemies switch to WalkTo and the others start
				// another random walk.
				if( isWalkToGoal )
				{
					SetNextState( StateIds.WalkTo );
				}
				else
				{
					SetNextState( StateIds.RandomWalk );
				}

			},
			EnemyUtils.getRandomDuration(3f, 6f)
			//slower speed for crawling
			, walkSpeed * 0.2f
			,30f
			), false );
	}

	//WalkTo
	public void WalkTo()
	{
		// Uses the same range as RandomWalk, but with a wider angle of 250 and no MMO scaling. A
		// sighting here requests Chase rather than CrawlChase, without the on-ground check.
		float findPlayerDistance = gameObject.transform.localScale.y * 40;
		float findPlayerAngle = 250f;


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

	//Crawl Chase
	public void CrawlChase( string chaseTargetViewId )
	{
		GameObject target = ScreenUtil.findWithNetworkId( chaseTargetViewId );

		// With a localScale.y of 2, chaseEndDistance is 10 and the search range is 82 (820 in MMO
		// mode) at a narrow angle of 8.
		float chaseEndDistance = gameObject.transform.localScale.y * 5f;
		float findPlayerDistance = gameObject.transform.localScale.y * 41;
		float findPlayerAngle = 8;

		//enabled so the neck cut can be displayed
		neck.enabled = true;
		if(OnlineManager.isMMOMode){
			findPlayerDistance *= 10;
		}
		
		StartCoroutine(ChawlStateImplements.CrawlChaseState(
			this,
			
			//break condition
			delegate(bool isThinking)
			{
			},
			
			//next state change
			delegate(int type)
			{
				// Type 0 leads to neck exposure and type 1 to an attack on the same target id; any
				// other value requests nothing.
				if( type == 0 )
				{
					SetNextState( StateIds.CrawlExposeNeck );
				}else if( type == 1 )
				{
					SetNextState( StateIds.CrawlAttack, "" + chaseTargetViewId );
				}
			},
			
			target,
			chaseEndDistance,
			findPlayerDistance,
			findPlayerAngle,
			runSpeed
		), false );
	}
	
	//Crawl Attack
	public void CrawlAttack( string chaseTargetViewId )
	{
		// Whatever the attack reports, markers are hidden again and the enemy returns to Idle.
		GameObject chaseTarget = ScreenUtil.findWithNetworkId( chaseTargetViewId );
		
		StartCoroutine(ChawlStateImplements.CrawlAttackState(
			this,
			
			//break condition
			delegate(bool isThinking)
			{
			},
			
			//next state change
			delegate(int type)
			{
				//always
				allMarkerRestore ();
				SetNextState( StateIds.Idle );
			},
			chaseTarget,
			this,
			attackPoint
		), false );
	}
	
	
	public void CrawlExposeNeck()
	{
		// Look-forward is switched off for the exposure and only turned back on inside the
		// completion callback, after RandomWalk has been requested.
		gameObject.GetComponent<LookForwardComponent>().setValid(false);
		StartCoroutine(ChawlStateImplements.CrawlExposeNeckState(
			this,
			
			//break condition
			delegate(bool isThinking)
			{
			},
			
			//next state change
			delegate(int type)
			{
				//always
				allMarkerRestore ();
				SetNextState( StateIds.RandomWalk );
				gameObject.GetComponent<LookForwardComponent>().setValid(true);
			},
			neckExposingTime
		), false );
		
	}
	
	
	//called by Die(Then this script will take control over. Will.)
	public void Dead()
	{
		// Both callbacks are empty, so the dead state requests no further state.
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
	
	//Crawl Eat
	public void CrawlEat()
	{
		// Markers are cleared before eating, and the enemy goes back to Idle when eating ends.
		allMarkerRestore ();
		StartCoroutine(ChawlStateImplements.CrawlEatState(
			this,
			
			//break condition
			delegate(bool isThinking)
			{
			},
			
			//next state change
			delegate(int type)
			{
				SetNextState( StateIds.Idle );
			}
		), false );
	}









	/// <summary>
	/// These explicit interface members forward to inherited fields and methods, so the static
	/// state helpers can read and change them through whichever pack they take. The transform
	/// getter only reads base.transform.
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
		
		set { photonView = value;}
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


	void CrawlStatePack.ChangeAnimation( int animationType ){ ChangeAnimation( animationType ); }
	
	void CrawlStatePack.SetNextState( StateIds id, params string[] args ){ SetNextState( id, args ); }
	
	
	StateIds CrawlStatePack.nextState
	{
		get { return nextState; }
		
		set { nextState = value; }
	}
	
	Animator CrawlStatePack.animator
	{
		get { return animator; }
		
		set { animator = value; }
	}
	
	TitanNavigationComponent CrawlStatePack.titanNav
	{
		get { return titanNav; }

		set { titanNav = value; }
	}
	
	Transform CrawlStatePack.transform
	{
		get { return base.transform; }
	}
	
	BasicEnemy.WeakPoint CrawlStatePack.neck
	{
		get { return neck; }
		
		set { neck = value; }
	}
	
	BasicEnemy.WeakPoint CrawlStatePack.lefttoe
	{
		get { return lefttoe; }
		
		set { lefttoe = value; }
	}
	
	BasicEnemy.WeakPoint CrawlStatePack.righttoe
	{
		get { return righttoe; }
		
		set { righttoe = value; }
	}
	
	PhotonView CrawlStatePack.photonView
	{
		get { return photonView; }
		
		set { photonView = value; }
	}
	
	bool CrawlStatePack.isThinking
	{
		get { return isThinking; }
		
		set { isThinking = value; }
	}
}
