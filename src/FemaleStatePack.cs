/*
 * Declares the same members as the attack and fall packs, but as a separate interface that an
 * owner implements on its own.
 */
using UnityEngine;

public interface FemaleStatePack {
	StateIds nextState{ get;
		set;}
	Animator animator{ get;
		set;}
	void ChangeAnimation(int animationType);
	void SetNextState(StateIds id, params string[] args);
	TitanNavigationComponent titanNav{ get;
		set;}
	Transform transform{ get; }

	PhotonView photonView{ get;
		set;}

	bool isThinking{ get;
		set;}
}
