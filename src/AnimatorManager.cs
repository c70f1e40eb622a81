using UnityEngine;

/// <summary>
/// Plays a titan's animations by their index in EnemyState.animNames, fading into the named state.
/// </summary>
public class AnimatorManager : MonoBehaviour {
	public static float FADE_DURATION = 0.1f;
	private Animator anim;

	void Awake () {
		anim = GetComponent<Animator>();
	}

	public void changeAnimation(int animationType){
		anim.CrossFade(EnemyState.animNames[animationType], FADE_DURATION);
	}
}
