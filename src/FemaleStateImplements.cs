/*
 * Coroutine bodies for the female enemy's states: circling side steps around a target, a kick and
 * a punch. Each runs once per frame, calls the supplied condition, and ends when nextState is set
 * or its own exit test calls broken. The attacks turn toward the target early in the clip. Through
 * the isAttacked flag they try one hit per state, and only when the chased target is the local
 * player, using the EnemyUtils judgements. Damage scales with attackPoint over the player's
 * guardPoint, and both attacks then hand over to RandomWalk.
 */
using System.Collections;
using UnityEngine;
using System;

public static class FemaleStateImplements{

  public static IEnumerator FemaleSideStepState(this FemaleStatePack enemy, BasicEnemy.BreakCondition condition, BasicEnemy.OnLoopBroken broken, GameObject chaseTarget, float attackDistance, float abortDistance, float walkSpeed, float moveRadius){
    if (enemy.isThinking) {
      enemy.ChangeAnimation(EnemyState.FemaleSideStepState);
      // Each frame the goal is the enemy's offset from the target, rotated 20 degrees one way or
      // the other and rescaled to moveRadius; for example, at 30 units away with moveRadius 15 the
      // rotated offset is halved.
      Quaternion moveQ_left = Quaternion.Euler (0f, 20f, 0.0f);
      Quaternion moveQ_right = Quaternion.Euler (0f, -20f, 0.0f);
      Quaternion moveQ = moveQ_left;
      bool isLeftMove = true;
      bool isDirectionChanged = false;
      float startTime = Time.time;

      while (true) {
        // The side flips whenever the flag is clear, and a 2 s timer clears it, so the side
        // alternates every 2 s; the first pass flips isLeftMove to false, so the first move uses
        // moveQ_right with the left-walk animation.
        if (!isDirectionChanged) {
          if(isLeftMove){
            isLeftMove = false;
            enemy.ChangeAnimation (EnemyState.FemaleLeftWalkState);
            moveQ = moveQ_right;
          }else{
            isLeftMove = true;
            enemy.ChangeAnimation (EnemyState.FemaleSideStepState);
            moveQ = moveQ_left;
          }
          isDirectionChanged = true;
          SimpleTimer.setTimer(2f, () => {isDirectionChanged = false;});
        }

        Vector3 targetVec = chaseTarget.transform.position + (moveQ * (enemy.transform.position - chaseTarget.transform.position)) * (moveRadius / Vector3.Magnitude(enemy.transform.position - chaseTarget.transform.position));

        enemy.titanNav.MoveToPosition (targetVec, walkSpeed);
        enemy.transform.LookAt (enemy.transform.position.y * Vector3.up + Player.vecConvert(Player.vecConvert(chaseTarget.transform.position)));
        // The exits are checked in this order: within attackDistance gives broken(1), over 5 s
        // gives broken(1), and beyond abortDistance gives broken(0), so being close wins over the
        // timeout.
        if(Vector3.Distance(chaseTarget.transform.position, enemy.transform.position) < attackDistance){
          Debug.Log ("Chase Abort[1]");
          broken(1);
          break;
        }
        if(Time.time - startTime > 5f){
          Debug.Log ("Chase Abort[1] (reaching transition time)");
          broken(1);
          break;
        }
        if(Vector3.Distance(chaseTarget.transform.position, enemy.transform.position) > abortDistance){
          Debug.Log ("Chase Abort[0]");
          broken(0);
          break;
        }
        condition(true);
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

  public static IEnumerator FemaleKickAttackState(this FemaleStatePack enemy, BasicEnemy.BreakCondition condition, BasicEnemy.OnLoopBroken broken, GameObject chaseTarget, float attackDistance, BasicEnemy b, float attackPoint, ParticleSystem spark){
    if (enemy.isThinking) {
      // The kick plays the fall-attack animation and its checks watch the "Attack" state.
      enemy.ChangeAnimation(EnemyState.FallAttackState);
      if( enemy.titanNav != null ) enemy.titanNav.StopNavigation();
    }
    // The ids are taken once, before the loop, and decide whether this client may apply the hit.
    string c_id = OnlineManager.isMMOMode ? chaseTarget.GetComponent<MMOObject>().objId : chaseTarget.GetPhotonView().viewID.ToString();
    string p_id = OnlineManager.isMMOMode ? Player.myPlayer.mmoObject.objId : Player.myPlayer.photonView.viewID.ToString();
    enemy.transform.LookAt (enemy.transform.position.y * Vector3.up + Player.vecConvert(Player.vecConvert(chaseTarget.transform.position)));
    bool isAttacked = false;
    while (true) {
      float time = enemy.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
      // Redrawn each frame between 1.1 and 1.7, past one full pass of the clip, so the exit frame
      // varies.
      float transitionTime = 1.1f + UnityEngine.Random.value * 0.6f;

      // After the hit attempt, once past that threshold, sparks stop, RandomWalk is chosen and
      // broken(0) is called; this path also ends a non-thinking instance.
      if(isAttacked && time > transitionTime){
        spark.enableEmission = false;
        enemy.SetNextState(StateIds.RandomWalk, new string[] { c_id });
        broken(0);
        break;
      }
      else if(time < 0.2f || !enemy.animator.stateEquals("Attack")){
        spark.enableEmission = true;
        Quaternion temp = enemy.transform.rotation;
        enemy.transform.LookAt (enemy.transform.position.y * Vector3.up + Player.vecConvert(Player.vecConvert(chaseTarget.transform.position)));
        enemy.transform.rotation = Quaternion.Slerp (temp, enemy.transform.rotation, Time.deltaTime);
      }else if(time > 0.25f && enemy.animator.stateEquals("Attack") && !isAttacked && c_id == p_id){
        isAttacked = true;
        // Range, no-damage and on-ground checks only, with no view cone.
        if(EnemyUtils.myJudgementNoAngle(enemy.transform, attackDistance, enemy.isThinking)) {
          Player.myPlayer.onPlayerFalled();
          // For example, attackPoint 10 and guardPoint 20 give 20 × 10 / 20 = 10 damage.
          float damage = 20.0f * attackPoint / Player.myPlayer.param.guardPoint;
          Player.myPlayer.onPlayerDamaged(damage, b, false);
          Debug.Log ("[Chase] Player Damaged : " + damage.ToString());
        } else{
          Debug.Log("[Chase] Attack judgement failed");
        }
      }
      condition(enemy.isThinking);
      if (enemy.isThinking && enemy.nextState != StateIds.Null) break;
      yield return null;
    }
  }

  public static IEnumerator FemalePunchState(this FemaleStatePack enemy, BasicEnemy.BreakCondition condition, BasicEnemy.OnLoopBroken broken, GameObject chaseTarget, float attackDistance, BasicEnemy b, float attackPoint, ParticleSystem spark){
    if (enemy.isThinking) {
      enemy.ChangeAnimation(EnemyState.FemalePunchState);
      if( enemy.titanNav != null ) enemy.titanNav.StopNavigation();
    }
    string c_id = OnlineManager.isMMOMode ? chaseTarget.GetComponent<MMOObject>().objId : chaseTarget.GetPhotonView().viewID.ToString();
    string p_id = OnlineManager.isMMOMode ? Player.myPlayer.mmoObject.objId : Player.myPlayer.photonView.viewID.ToString();
    enemy.transform.LookAt (enemy.transform.position.y * Vector3.up + Player.vecConvert(Player.vecConvert(chaseTarget.transform.position)));
    bool isAttacked = false;
    while (true) {
      float time = enemy.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;

      // The punch ends at 75% of the clip once the hit has been attempted.
      if(isAttacked && time > 0.75f){
        enemy.SetNextState(StateIds.RandomWalk, new string[] { c_id });
        broken(0);
        break;
      }

      //モーション再生中に、一定時間角度を戻して、攻撃判定をスルーするためのrotate
      float animtime = enemy.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
      // Between 9% and 50% the enemy turns at -180 degrees per second (90 × 2), then between 50%
      // and 90% it turns back at 135 degrees per second with sparks off.
      if(animtime > 0.09f && animtime < 0.5f){
        enemy.transform.Rotate(new Vector3( 0f, 90f, 0f ) * (-Time.deltaTime * 2f));
      }
      if(animtime > 0.5f  && animtime < 0.9f){
        spark.enableEmission = false;
        enemy.transform.Rotate(new Vector3( 0f, 90f, 0f ) * Time.deltaTime * 1.5f);
      }

      // Tracking toward the target happens only before 10% of PunchAttack, or before that state
      // starts.
      if(time < 0.1f || !enemy.animator.stateEquals("PunchAttack")){
        spark.enableEmission = true;
        Quaternion temp = enemy.transform.rotation;
        enemy.transform.LookAt (enemy.transform.position.y * Vector3.up + Player.vecConvert(Player.vecConvert(chaseTarget.transform.position)));
        enemy.transform.rotation = Quaternion.Slerp (temp, enemy.transform.rotation, Time.deltaTime);
      }else if(time > 0.1f && enemy.animator.stateEquals("PunchAttack") && !isAttacked && c_id == p_id){
        isAttacked = true;
        float heightMax, heightMin;
        // The scaled 9.6 is used as a body height: the target's y must lie between 0.7 and 1.3 of
        // it above the enemy's feet, so scale 1 gives 6.72 to 12.48; the cone test also runs from
        // that height, 60 or 90 degrees wide by isThinking.
        heightMax = enemy.transform.localScale.y * 9.6f * 1.3f + enemy.transform.position.y;
        heightMin = enemy.transform.localScale.y * 9.6f * 0.7f + enemy.transform.position.y;
        Debug.Log("[PunchAttack] max height : " + heightMax + " , min height : " + heightMin);
        var inPunchHeight = (chaseTarget.transform.position.y < heightMax) && (chaseTarget.transform.position.y > heightMin);
        if(!EnemyUtils.myJudgement(enemy.transform, attackDistance, enemy.isThinking, enemy.transform.localScale.y * 9.6f, null) || !inPunchHeight){
          Debug.Log("[Chase] Attack judgement failed");
        }else{
          Player.myPlayer.onPlayerFalled();
          // For example, attackPoint 10 and guardPoint 20 give 15 × 10 / 20 = 7.5 damage.
          float damage = 15f * attackPoint / Player.myPlayer.param.guardPoint;
          Player.myPlayer.onPlayerDamaged(damage, b, false);
          Debug.Log ("[Chase] Player Damaged : " + damage.ToString());
        }

      }

      condition(enemy.isThinking);
      if (enemy.isThinking && enemy.nextState != StateIds.Null) break;
      yield return null;
    }
  }

}
