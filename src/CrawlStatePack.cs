/*
 * Contract for crawl states: the basic animation, next-state, navigation, transform and thinking
 * members, plus the neck and toe weak points and a PhotonView.
 */
using UnityEngine;

public interface CrawlStatePack {
	StateIds nextState{ get;set;}
	Animator animator{ get;
		set;}
	void ChangeAnimation (int animationType);
	void SetNextState (StateIds id, params string[] args);
	TitanNavigationComponent titanNav{ get;
		set;}
	Transform transform{ get; }
	BasicEnemy.WeakPoint neck{ get;
		set;}
	BasicEnemy.WeakPoint lefttoe{ get;
		set;}
	BasicEnemy.WeakPoint righttoe{ get;
		set;}
	PhotonView photonView{ get;
		set;}
	bool isThinking{ get;
		set;}
}
