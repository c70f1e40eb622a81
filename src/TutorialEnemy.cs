/*
 * An enemy that enters the Tutorial state on Awake and holds its starting rotation by restoring it
 * every frame after the base update. It implements TutorialStatePack explicitly, forwarding each
 * member to this object's own member of the same name, so TutorialStateImplements.TutorialState
 * can drive it.
 */
using UnityEngine;

public class TutorialEnemy : SimpleEnemy, TutorialStatePack
{
	Quaternion origin;
	
	protected override void Awake ()
	{
		base.Awake ();
		SetNextState(StateIds.Tutorial);
	}
		
	protected override void Start ()
	{
		base.Start ();
		// Captured after base.Start, so any rotation the base sets there is the one kept.
		origin = this.transform.rotation;
	}
	
	protected override void Update ()
	{
		base.Update ();
		// Runs after base.Update, undoing any turn the base made this frame.
		this.transform.rotation = origin;
	}
	
	public void Tutorial(){
		// The two empty lambdas discard the state's thinking and type reports.
		StartCoroutine(TutorialStateImplements.TutorialState(this, (isThinking)=>{}, (type)=>{}), false);
	}
	
	#region implemented abstract members of TutorialStatePack
	
	void TutorialStatePack.ChangeAnimation (int animationType)
	{
		this.ChangeAnimation(animationType);
	}
	
	void TutorialStatePack.SetNextState (StateIds id, params string[] args)
	{
		this.SetNextState(id, args);
	}
	
	StateIds TutorialStatePack.nextState {
		get {
			return this.nextState;
		}
		set {
			this.nextState = value;
		}
	}
	
	Animator TutorialStatePack.animator {
		get {
			return this.animator;
		}
		set {
			this.animator = value;
		}
	}
	
	Transform TutorialStatePack.transform {
		get {
			return this.transform;
		}
	}
	
	TitanNavigationComponent TutorialStatePack.titanNav {
		get {
			return this.titanNav;
		}
		set {
			this.titanNav = value;
		}
	}
	
	bool TutorialStatePack.isThinking {
		get {
			return this.isThinking;
		}
		set {
			this.isThinking = value;
		}
	}
	#endregion
}
