/*
 * Holds the networked part of a horse: an index into a fixed list of ten animator state names, a
 * roll tilt and the coat type. The owner fills it with setAnimType and sends ToString, and
 * receivers rebuild it with Set, which reads the same three fields in the same order.
 */
using UnityEngine;
using System.Globalization;

public class HorseState {
	public float tilt;
	public int animType;
	public string[] animNames;
	public int horseType;
	private int nowHash;

	public HorseState(int horseType) {
		this.horseType = horseType;
		animNames = new string[] {
			"horse_Idle", "horse_walk", "horse_run", "horse_jump", "horse_in_sky",
			"horse_up", "horse_looking", "horse_brake", "horse_trot", "horse_drift"
		};
	}

	//今のアニメーションの番号を調べる
	public void setAnimType(Animator anim) {
		AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
		// The names are scanned only when the animator state changes; if several names match, the
		// last index wins.
		if(nowHash != info.nameHash) {
			nowHash = info.nameHash;
			for(int i = 0; i < animNames.Length; i++) {
				if(ScreenUtil.stateEquals(anim, animNames[i])) {
					animType = i;
				}
			}
		}
	}

	public override string ToString() {
		// Animation 2, tilt -12.5 and type 1 give "2<PS>-12.5<PS>1".
		return new ListX<string>(new string[] { animType.ToString(), tilt.ToString(CultureInfo.InvariantCulture), horseType.ToString() }).Join("<PS>");
	}

	public void Set(string str) {
		ListX<string> values = ListX<string>.listWithSplit(str, "<PS>");
		animType = int.Parse(values[0]);
		tilt = float.Parse(values[1], CultureInfo.InvariantCulture);
		horseType = int.Parse(values[2]);
	}
}
