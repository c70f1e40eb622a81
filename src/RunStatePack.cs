/*
 * Same members as the basic pack: animation, next-state selection, navigation, transform and
 * thinking flag.
 */
using UnityEngine;

public interface RunStatePack {
	StateIds nextState{ get;
		set;}
	Animator animator{ get;
		set;}
	void ChangeAnimation(int animationType);
	void SetNextState(StateIds id, params string[] args);
	TitanNavigationComponent titanNav{ get;
		set;}
	Transform transform{ get; }
	bool isThinking{ get;
		set;}
}
