/*
 * Holds an enemy's animation index and three bone-enable flags, and round-trips them as one string
 * joined with "<PS>". setAnimType maps the Animator's current layer-0 state to an index into
 * animNames, rescanning only when the state hash changes.
 */
using UnityEngine;

public class EnemyState : Object {
	public bool isInitialized;
	
	public int animType;
	private int nowHash = 0;
	
	public bool neckEnabled;
	public bool lefttoeEnabled;
	public bool righttoeEnabled;
	
	public int kyojinState = 0;
	
	public EnemyState(){
		isInitialized = true;
	}
	
	/// <summary>
	/// The array index is the animType value; empty entries are indices with no state name, and the
	/// constants below name indices, e.g. FallEatState 22 is "FallEat".
	/// </summary>
	public static string[] animNames = new string[]{"Idle", "Walk", "BreakRight",
		string.Empty, string.Empty, "Death", string.Empty, "BreakLeft", string.Empty, "Attack",
		"AttackOK", "AttackMiss", "Stagger", "Eat",
		"Run", "PainLocked", "Pain",
		"SideStep_left","SideStep_right","PunchAttack",
		"BreakLeftWithHand",
		"FallAttackFailed", "FallEat", "SubtitanRun", "Tutorial"
	};

	public const int FallAttackState = 9;
	public const int FallAttackFailedState = 21;
	public const int FallEatState = 22;
	public const int FemaleLeftWalkState = 17;
	public const int FemaleSideStepState = 18;
	public const int FemalePunchState = 19;
	public const int SubtitanRunState = 23;
	public const int TutorialState = 24;
	
	public override string ToString(){
		// Field order is animType, left toe, right toe, neck, and Set reads them back in that
		// order.
		return new ListX<string>(new string[]{animType + "", ScreenUtil.stringFromBool(lefttoeEnabled), ScreenUtil.stringFromBool(righttoeEnabled), ScreenUtil.stringFromBool(neckEnabled)}).Join("<PS>");
	}
	
	/// <summary>
	/// int.Parse throws if the first part is not an integer.
	/// </summary>
	public void Set(string str){
		ListX<string> list = ListX<string>.listWithSplit(str, "<PS>");
		animType = int.Parse(list[0]);
		lefttoeEnabled = ScreenUtil.boolFromString(list[1]);
		righttoeEnabled = ScreenUtil.boolFromString(list[2]);
		neckEnabled = ScreenUtil.boolFromString(list[3]);
	}
	
	public void setAnimType(Animator anim){
		
		AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
		// The name scan is skipped while the hash is unchanged. If no name matches, animType keeps
		// its old value; if several match, the last index wins.
		if(nowHash != info.nameHash){
			nowHash = info.nameHash;
			for(int i=0;i<animNames.Length;++i){
				if(ScreenUtil.stateEquals(anim, animNames[i])){
					animType = i;
				}
			}
		}
	}
}
