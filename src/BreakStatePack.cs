/*
 * Contract for break states: adds neck and left and right toe weak points, a needBothToeBreak flag
 * and an isWalkToGoal flag to the animation, next-state, navigation, transform and thinking
 * members.
 */
using UnityEngine;

public interface BreakStatePack  {
	StateIds nextState{ get;set;}
	Animator animator{ get;
		set;}
	void ChangeAnimation (int animationType);
	void SetNextState (StateIds id, params string[] args);
	bool needBothToeBreak{ get;
		set;}
	BasicEnemy.WeakPoint neck{ get;
		set;}
	BasicEnemy.WeakPoint lefttoe{ get;
		set;}
	BasicEnemy.WeakPoint righttoe{ get;
		set;}
	Transform transform{ get; }
	TitanNavigationComponent titanNav{ get;
		set;}
	bool isWalkToGoal{ get;
		set;}
	bool isThinking{ get;
		set;}
}
