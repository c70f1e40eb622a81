using UnityEngine;

/// <summary>
/// Plays a titan's animations by their index in EnemyState.animNames: the controller goes to the state
/// numbered "num" when "Change" is set, as the horse's and the remote players' controllers do.
/// </summary>
public class AnimatorManager : MonoBehaviour {
	private Animator anim;

	void Awake () {
		anim = GetComponent<Animator>();
	}

	public void changeAnimation(int animationType){
		anim.SetInteger("num", animationType);
		anim.SetTrigger("Change");
	}
}
