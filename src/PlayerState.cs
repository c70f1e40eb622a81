/*
 * Holds one player's networked presentation state: charging flag, smoke rate, jet sound volume,
 * walk sound kind, animation index, grabbed enemy id, visual mode and horse id. ToString packs
 * these into one "<PS>"-joined string and Set unpacks them in the same order, so the two methods
 * must change together.
 */
using UnityEngine;

public class PlayerState : Object {
	public bool isInitialized=true;
	public bool isCharging=false;
	public float SmokeEmittion = 0f;
	public float JetSndVolume = 0f;
	public int WalkSndType = WALK_SND_TYPE_NONE;
	public static int WALK_SND_TYPE_NONE = 0;
	public static int WALK_SND_TYPE_RUN_WAY = 1;
	public static int WALK_SND_TYPE_WALK_WAY = 2;
	public static int WALK_SND_TYPE_RUN_ROOF = 3;
	public static int WALK_SND_TYPE_WALK_ROOF = 4;
	public static int WALK_SND_TYPE_SWIM = 5;
	public static int PLAYER_VISUAL_NORMAL = 0;
	public static int PLAYER_VISUAL_GHOST = 1;
	public static int PLAYER_VISUAL_CLEAR = 2;


	public int playerVisualType=PLAYER_VISUAL_NORMAL;
	public int animType = 0;
	/// <summary>
	/// "-1" means nothing is grabbed; PlayerSync compares against exactly this string.
	/// </summary>
	public string grabbingKyojinId = "-1";
	/// <summary>
	/// animType is an index into this array and is sent to other clients. Reordering or inserting
	/// names changes what indices already in use mean.
	/// </summary>
	public string[] animNames = { "idle" , "Run" , 
		"Walk", "JumpDown","Awake", 
		"LandingLow","Rolling","JumpAttack", 
		"Landing", "DragOnGroundRight","DragOnGroundLeft", 
		"Anchoring", "Anchor","wallKick",
		"Freefalling","Attack","PreAttack", 
		"Strugggle", "Keirei","Swim","Bombe",
		"AnchoredPose", 
		"leviAttack","leviWhirl","leviSlide","leviStop",
		"Crista", "Blade","HorseRide","HorseRideFast", "RideOn",
		"Hit","HitFalling","HitLanding"
	};
	public string horse_id;
	private int nowHash;
	
	public PlayerState () {
		horse_id = string.Empty;
	}
	
	public void setAnimType(Animator anim){
		AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
		// Rescans only when the animator state hash changes. Every name is tested and the last
		// match wins.
		if (nowHash != state.nameHash) {
			nowHash = state.nameHash;
			for(int i=0; i< animNames.Length;i++){
				if(ScreenUtil.stateEquals(anim, animNames[i])){
					animType = i;
				}
			}
		}
	}
	
	public override string ToString ()
	{
		// Floats use invariant culture, so 0.5 is written "0.5" and never "0,5", which matches the
		// parsing in Set.
		return new ListX<string>(new []{ScreenUtil.stringFromBool(isCharging), SmokeEmittion.ToString(System.Globalization.CultureInfo.InvariantCulture), JetSndVolume.ToString(System.Globalization.CultureInfo.InvariantCulture), WalkSndType.ToString(), animType.ToString(), grabbingKyojinId, playerVisualType.ToString(), horse_id}).Join("<PS>");
	}
	
	public void Set(string str){
		// At least eight fields are required; a shorter string throws on indexing.
		ListX<string> list = ListX<string>.listWithSplit(str, "<PS>");
		isCharging = ScreenUtil.boolFromString(list[0]);
		SmokeEmittion = float.Parse(list[1], System.Globalization.CultureInfo.InvariantCulture);
		JetSndVolume = float.Parse(list[2], System.Globalization.CultureInfo.InvariantCulture);
		WalkSndType = int.Parse(list[3]);
		animType = int.Parse(list[4]);
		grabbingKyojinId = list[5];
		playerVisualType = int.Parse (list[6]);
		horse_id = list [7];
	}
}
