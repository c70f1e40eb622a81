/*
 * Same members as the basic and run packs: animation, next-state selection, transform, navigation
 * and thinking flag.
 */
using UnityEngine;

public interface TutorialStatePack {
	StateIds nextState{ get; set;}
	Animator animator{ get;
		set;}
	void ChangeAnimation (int animationType);
	void SetNextState (StateIds id, params string[] args);
	Transform transform{ get; }
	TitanNavigationComponent titanNav{ get;
		set;}
	bool isThinking{ get;
		set;}
}
