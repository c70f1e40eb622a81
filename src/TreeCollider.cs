/*
 * Each frame, while the player rides a horse and the ToVector2 distance to this tree is under the
 * capsule radius times the x scale, tells the horse it hit this tree.
 */
using UnityEngine;

public class TreeCollider : MonoBehaviour {

    float Radious;
	void Start () {
        Radious = transform.localScale.x * ((CapsuleCollider)collider).radius;
	}
	
	void Update () {
        if(Player.myPlayer == null) return;
        if (Player.myPlayer.myHorse != null) {
            // 馬に乗っていて木に衝突したとき
            if ((Player.myPlayer.transform.position - transform.position).ToVector2().magnitude < Radious) {
                // 衝突時の処理
                Player.myPlayer.myHorse.OnClashedIntoTree(transform.position);
            }
        }
	}
}
