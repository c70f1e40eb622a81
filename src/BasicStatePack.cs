/*
 * Same contract as the attack pack but without a PhotonView: animation, next-state selection,
 * navigation, transform and a thinking flag.
 */
using UnityEngine;

public interface BasicStatePack {
	
	StateIds nextState{ get; set; }
	
	Animator animator{ get;
		set; }

	void ChangeAnimation(int animationType);

	void SetNextState(StateIds id, params string[] args);
	
	TitanNavigationComponent titanNav{ get;
		set; }
	
	Transform transform{ get; }
	
	bool isThinking{ get;
		set; }
	
}
