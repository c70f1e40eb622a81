/*
 * Coroutine bodies for a fall-attack sequence, written as extensions on FallStatePack: the attack,
 * then a failed or succeeded result (the grab with its damage), then eating. Each loops once per
 * frame, calls the supplied condition, and leaves when nextState is set or when the clip passes
 * 90%, where broken(0) reports completion. Animation and navigation changes are made only by the
 * thinking instance. The hit and its damage apply only when the chased target is the local player,
 * matched by MMO object id or Photon view id.
 */
using System.Collections;
using UnityEngine;

public static class FallStateImplements{
  public static IEnumerator FallAttackState(this FallStatePack enemy, BasicEnemy.BreakCondition condition, BasicEnemy.OnLoopBroken broken, GameObject chaseTarget, float attackDistance, BasicEnemy b){
    if (enemy.isThinking) {
      enemy.ChangeAnimation(EnemyState.FallAttackState);
      if( enemy.titanNav != null ) enemy.titanNav.StopNavigation();
    }
    // Faces the target at the enemy's own height: the target position goes through vecConvert and
    // back, and the enemy's y is added.
    enemy.transform.LookAt (enemy.transform.position.y * Vector3.up + Player.vecConvert(Player.vecConvert(chaseTarget.transform.position)));
    while (true) {
      float time = enemy.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
      // Before 20% of the clip, or while the Attack state has not started, the enemy turns toward
      // the target, slerping by Time.deltaTime each frame so the turn is gradual rather than a
      // snap.
      if(time < 0.2f || !enemy.animator.stateEquals("Attack")){
        Quaternion temp = enemy.transform.rotation;
        enemy.transform.LookAt (enemy.transform.position.y * Vector3.up + Player.vecConvert(Player.vecConvert(chaseTarget.transform.position)));
        enemy.transform.rotation = Quaternion.Slerp (temp, enemy.transform.rotation, Time.deltaTime);
      }else if(time > 0.25f && enemy.animator.stateEquals("Attack") && chaseTarget == Player.myPlayer.gameObject){
        SimpleTimer.setTimer( 0.3f, () =>
          {b.fallEffect();}
        );
        string c_id = OnlineManager.isMMOMode ? chaseTarget.GetComponent<MMOObject>().objId : chaseTarget.GetPhotonView().viewID.ToString();
        string p_id = OnlineManager.isMMOMode ? Player.myPlayer.mmoObject.objId : Player.myPlayer.photonView.viewID.ToString();
        if(c_id == p_id){
          // Plain 3D distance with no angle check; the target id is passed on to the next state.
          if ((enemy.transform.position - chaseTarget.transform.position).magnitude < attackDistance && !Player.myPlayer.isInNoDamageMode){
            enemy.SetNextState(StateIds.FallAttackSucceed, new string[] { c_id });
          } else {
            Debug.Log("[Chase] Attack judgement failed");
            enemy.SetNextState(StateIds.FallAttackFailed, new string[] { c_id });
          }
          break;
        }
      }
      condition(enemy.isThinking);
      // A non-thinking instance keeps looping even after a next state is set.
      if (enemy.isThinking && enemy.nextState != StateIds.Null) break;
      yield return null;
    }
  }

  public static IEnumerator FallAttackFailedState(this FallStatePack enemy, BasicEnemy.BreakCondition condition, BasicEnemy.OnLoopBroken broken, GameObject chaseTarget){
    if (enemy.isThinking) {
      enemy.ChangeAnimation(EnemyState.FallAttackFailedState);
      if( enemy.titanNav != null ) enemy.titanNav.StopNavigation();
    }
    while (true) {
      condition(enemy.isThinking);
      if(enemy.nextState != StateIds.Null) break;
      // The thinking instance ends the state itself at 90% of the failed clip.
      if(enemy.isThinking){
        float time = enemy.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        if (time > 0.9f && enemy.animator.stateEquals(EnemyState.animNames[EnemyState.FallAttackFailedState])) {
          broken(0);
          break;
        }
      }
      yield return null;
    }
  }

  //catch judgement
  public static IEnumerator FallAttackSucceedState(this FallStatePack enemy, BasicEnemy.BreakCondition condition, BasicEnemy.OnLoopBroken broken, BasicEnemy basicenemy, float attackPoint, GameObject chaseTarget) {
    if (enemy.isThinking) {
      // The succeed state plays the failed-state animation, and its end check below watches that
      // same clip.
      enemy.ChangeAnimation(EnemyState.FallAttackFailedState);
    }

    string c_id = OnlineManager.isMMOMode ? chaseTarget.GetComponent<MMOObject>().objId : chaseTarget.GetPhotonView().viewID.ToString();
    string p_id = OnlineManager.isMMOMode ? Player.myPlayer.mmoObject.objId : Player.myPlayer.photonView.viewID.ToString();
    // Only the grabbed local player gets the grab camera, the fall and the damage; other clients
    // just wait for a next state.
    if(c_id == p_id){
      EnemyUtils.setGrabbedCameraMode(true);
      if( enemy.titanNav != null ) enemy.titanNav.StopNavigation();
      Player.myPlayer.onPlayerFalled();
      // For example, attackPoint 10 and guardPoint 20 give 60 × 10 / 20 = 30 damage.
      float damage = 60.0f * attackPoint / Player.myPlayer.param.guardPoint;
      Player.myPlayer.onPlayerDamaged(damage, basicenemy, false);
      Debug.Log ("[Chase] Player Damaged : " + damage.ToString());
      while (true) {
        // Here condition is called with true whatever isThinking is.
        condition(true);
        if(enemy.nextState != StateIds.Null) break;
        float time = enemy.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        if (time > 0.9f && enemy.animator.stateEquals(EnemyState.animNames[EnemyState.FallAttackFailedState])) {
          broken(0);
          break;
        }
        yield return null;
      }
    } else {
      while(true) {
        condition(false);
        if(enemy.nextState != StateIds.Null) break;
        yield return null;
      }
    }
  }

  public static IEnumerator FallEatState(this FallStatePack enemy, BasicEnemy.BreakCondition condition, BasicEnemy.OnLoopBroken broken){
    if (enemy.isThinking) {
      enemy.ChangeAnimation(EnemyState.FallEatState);
      // The grab is released before the eat clip plays.
      Player.myPlayer.onPlayerUnGrabbed();
      if( enemy.titanNav != null ) enemy.titanNav.StopNavigation();
      while (true) {
        condition(true);
        float time = enemy.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        // Completion is reported at 90% of the eat clip.
        if (time > 0.9f && enemy.animator.stateEquals(EnemyState.animNames[EnemyState.FallEatState])) {
          broken(0);
          break;
        }
        if(enemy.nextState != StateIds.Null) break;
        yield return null;
      }
    } else {
      while(true) {
        condition(false);
        if(enemy.nextState != StateIds.Null) break;
        yield return null;
      }
    }
  }
}
