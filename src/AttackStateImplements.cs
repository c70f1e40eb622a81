/*
 * Coroutines that carry an enemy through an attack. The enemy turns to face its target and judges
 * the hit once its attack animation has passed a set point. On a hit it holds the local player or
 * their horse and drains the player's health; on a miss it plays a miss animation. Each coroutine
 * polls once per frame and ends when it sets a next state, reports through broken, or sees
 * nextState set after calling condition. Only a thinking instance starts animations and
 * navigation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon;

public static class AttackStateImplements
{
    /// <summary>
    /// Returns at once when there is no local player. Each frame it reads the normalized time of
    /// animator layer 0. The hit is judged only while the attack animation (the same index 9 that
    /// was started) is playing and has passed 0.25 of its length. A hit or a miss sets
    /// AttackSucceed or AttackFailed with the target id and leaves the loop. A target that is
    /// neither the local player nor a horse keeps the loop polling.
    /// </summary>
    public static IEnumerator AttackState(
        this AttackStatePack enemy,
        BasicEnemy.BreakCondition condition,
        BasicEnemy.OnLoopBroken broken,
        GameObject chaseTarget,
        float attackDistance)
    {
        if (enemy.isThinking)
        {
            enemy.ChangeAnimation(9);
            if (enemy.titanNav != null) enemy.titanNav.StopNavigation();
        }
        if (Player.myPlayer == null)
            yield break;

        // The target position is converted to 2D and back, and the enemy's own height is added.
        // LookAt then turns toward the target around the vertical axis, as long as the 2D
        // conversion carries no height.
        enemy.transform.LookAt(enemy.transform.position.y * Vector3.up +
                Player.vecConvert(Player.vecConvert(chaseTarget.transform.position)));

        while (true)
        {
            var stateInfo = enemy.animator.GetCurrentAnimatorStateInfo(0);
            float time = stateInfo.normalizedTime;

            // Transitions are skipped because stateEquals is false during them. Example: a
            // normalizedTime of 0.22 inside the attack state matches neither branch, so the hit is
            // judged on a later frame.
            if (time < 0.2f || !ScreenUtil.stateEquals(enemy.animator, EnemyState.animNames[9]))
            {
                // アニメーション開始前/遷移中は判定しない
            }
            else if (time > 0.25f && ScreenUtil.stateEquals(enemy.animator, EnemyState.animNames[9]))
            {
                // ターゲットがnullになっていないか確認
                if (chaseTarget == null)
                {
                    // 徘徊させるなどの処理
                    enemy.SetNextState(StateIds.RandomWalk);
                    yield break;
                }

                // In each mode the target and the local player get their id from the same source,
                // the MMO object id or the Photon view id as a string. Equal strings therefore
                // mean the target is the local player. In MMO mode the target must carry an
                // MMOObject.
                string c_id = OnlineManager.isMMOMode
                    ? chaseTarget.GetComponent<MMOObject>().objId
                    : chaseTarget.GetPhotonView().viewID.ToString();
                string p_id = OnlineManager.isMMOMode
                    ? Player.myPlayer.mmoObject.objId
                    : Player.myPlayer.photonView.viewID.ToString();

                if (c_id == p_id)
                {
                    // The result of EnemyUtils.myJudgement, given the attack distance and
                    // isThinking, alone decides between success and failure.
                    if (EnemyUtils.myJudgement(enemy.transform, attackDistance, enemy.isThinking))
                    {
                        Debug.Log("[Chase] Attack judgement succeeded: " + c_id);
                        enemy.SetNextState(StateIds.AttackSucceed, c_id);
                        break;
                    }
                    else
                    {
                        Debug.Log("[Chase] Attack judgement failed");
                        enemy.SetNextState(StateIds.AttackFailed, c_id);
                        break;
                    }
                }
                // A horse gets the same judgement with the horse passed in. c_id is then the
                // horse's own id.
                if (chaseTarget.GetComponent<HorseScript>() != null)
                {
                    if (EnemyUtils.myJudgement(enemy.transform, attackDistance, enemy.isThinking,0,chaseTarget))
                    {
                        Debug.Log("[Chase] Horse Attack judgement succeeded: " + c_id);
                        enemy.SetNextState(StateIds.AttackSucceed, c_id);
                        break;
                    }
                    else
                    {
                        Debug.Log("[Chase] Horse Attack judgement failed");
                        enemy.SetNextState(StateIds.AttackFailed, c_id);
                        break;
                    }
                }
            }
            // condition runs after the hit check on every frame. On a thinking instance a
            // nextState it sets ends the loop. A non-thinking instance leaves only through the hit
            // check.
            condition(enemy.isThinking);

            if (enemy.isThinking && enemy.nextState != StateIds.Null)
                break;

            yield return null;
        }
    }

    /// <summary>
    /// Waits until the miss animation passes 0.9 of its length, releases the local player if they
    /// were the target, and reports broken(0). On a thinking instance, a nextState set by condition
    /// ends it sooner.
    /// </summary>
    public static IEnumerator AttackFailedState(this AttackStatePack enemy,
            BasicEnemy.BreakCondition condition,
            BasicEnemy.OnLoopBroken broken,
            GameObject chaseTarget)
    {
        if (enemy.isThinking)
        {
            enemy.ChangeAnimation(11);
            if (enemy.titanNav != null) enemy.titanNav.StopNavigation();
        }
        if (Player.myPlayer == null)
            yield break;

        while (true)
        {
            float time = enemy.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            // The stateEquals check keeps the previous animation's time, which may already be
            // above 0.9, from ending the state during the transition.
            if (time > 0.9 && ScreenUtil.stateEquals(enemy.animator, EnemyState.animNames[11]))
            {
                if (chaseTarget == Player.myPlayer.gameObject)
                {
                    Player.myPlayer.onPlayerUnGrabbed();
                }
                broken(0);
                break;
            }

            condition(enemy.isThinking);
            if (enemy.isThinking && enemy.nextState != StateIds.Null) break;

            yield return null;
        }

    }

    /// <summary>
    /// Takes one of three paths: the target is the local player (mounted or on foot), the target is
    /// the local player's horse, or anything else. In the first two, condition(true) is called
    /// whatever isThinking is. Those paths end on nextState or once the animation passes 0.9, or
    /// 0.95 for a player held on foot.
    /// </summary>
    public static IEnumerator AttackSucceedState(this AttackStatePack enemy,
            BasicEnemy.BreakCondition condition,
            BasicEnemy.OnLoopBroken broken,
            BasicEnemy basicenemy,
            float attackPoint,
            GameObject chaseTarget)
    {
        if (enemy.isThinking)
        {
            enemy.ChangeAnimation(10); // 攻撃中
            if (enemy.titanNav != null) enemy.titanNav.StopHere();
        }
        if (Player.myPlayer == null)
            yield break;

        // A lost target sends the enemy to RandomWalk before any id is read, because the id
        // lookups below read components of chaseTarget.
        if (chaseTarget == null)
        {
            enemy.SetNextState(StateIds.RandomWalk);
            yield break;
        }

        string c_id = OnlineManager.isMMOMode
            ? chaseTarget.GetComponent<MMOObject>().objId
            : chaseTarget.GetPhotonView().viewID.ToString();
        string p_id = OnlineManager.isMMOMode
            ? Player.myPlayer.mmoObject.objId
            : "" + Player.myPlayer.photonView.viewID;
        bool heGrabbedMe = (c_id == p_id);
        bool isHorse = chaseTarget.GetComponent<HorseScript>() != null;

        if (heGrabbedMe)
        {
            if (Player.myPlayer.isHorseRide && Player.myPlayer.myHorse != null)
            {
                HorseScript horse = Player.myPlayer.myHorse;
                // The rider is dismounted and the horse is grabbed instead. The timer releases the
                // horse after 2 seconds however this loop ends.
                horse.RideOff(Player.myPlayer);
                horse.onGrabbed(basicenemy);
                //馬をちょっとだけ振り回す時間(秒)
                SimpleTimer.setTimer(2.0f, () => horse.onUnGrabbed());
                CameraWork.LookAtGameObject(horse.transform.gameObject);

                while (true)
                {
                    condition(true);

                    if (enemy.nextState != StateIds.Null) break;
                    float time = enemy.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    if (time > 0.9f)
                    {
                        // ずっと持たない
                        broken(0);
                        break;
                    }

                    yield return null;
                }
            }
            else
            {
                EnemyUtils.setGrabbedCameraMode(true);
                // The holding enemy's id is stored on the player state before onPlayerGrabbed
                // runs.
                Player.myPlayer.state.grabbingKyojinId
                    = OnlineManager.isMMOMode
                    ? basicenemy.mmoObject.objId
                    : "" + enemy.photonView.viewID;
                Player.myPlayer.onPlayerGrabbed(basicenemy);
                bool ungrabbed = false;
                while (true)
                {
                    // Scaling by deltaTime makes this a rate of 0.7 × attackPoint ÷ guardPoint per
                    // second. Example: attackPoint 10 and guardPoint 2 give 3.5 per second, about
                    // 0.058 per frame at 60 fps.
                    Player.myPlayer.onPlayerDamaged(
                        0.7f * attackPoint / Player.myPlayer.param.guardPoint * Time.deltaTime, basicenemy, true);

                    // Only hp below zero switches to Eat; hp of exactly zero keeps the hold going.
                    if (Player.myPlayer.param.hp < 0)
                    {
                        enemy.SetNextState(StateIds.Eat);
                        break;
                    }

                    condition(true);
                    if (enemy.nextState != StateIds.Null) break;

                    float time = enemy.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    // The player is dropped once at 0.9 and the state ends at 0.95. The ungrabbed
                    // flag stops onPlayerUnGrabbed from being called again on the frames in
                    // between.
                    if (time > 0.9 && !ungrabbed)
                    {
                        // 持つのをやめて落とします
                        Player.myPlayer.onPlayerUnGrabbed();
                        ungrabbed = true;
                    }

                    if (time > 0.95)
                    {
                        broken(0);
                        break;
                    }

                    yield return null;
                }
            }
        }
        else if(isHorse && HorseScript.myHorse == chaseTarget.GetComponent<HorseScript>())
        {
            HorseScript horse = chaseTarget.GetComponent<HorseScript>();
            horse.onGrabbed(basicenemy);

            //馬をちょっとだけ振り回す時間(秒)
            SimpleTimer.setTimer(2.0f, () => horse.onUnGrabbed());

            CameraWork.LookAtGameObject(horse.transform.gameObject);

            while (true)
            {
                condition(true);

                if (enemy.nextState != StateIds.Null) break;

                float time = enemy.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                if (time > 0.9)
                {
                    // ずっと持たない
                    broken(0);
                    break;
                }

                yield return null;
            }
        }
        else
        {
            // Any other target, including a horse that is not myHorse, waits here until nextState
            // is set.
            while (true)
            {
                condition(false);
                if (enemy.nextState != StateIds.Null) break;
                yield return null;
            }
        }
    }

    /// <summary>
    /// A thinking instance releases the local player, plays the eat animation, and reports
    /// broken(0) past 0.9 of it. Other instances wait on condition(false).
    /// </summary>
    public static IEnumerator EatState(this AttackStatePack enemy,
            BasicEnemy.BreakCondition condition,
            BasicEnemy.OnLoopBroken broken)
    {
        if (enemy.isThinking)
        {
            enemy.ChangeAnimation(13);
            Player.myPlayer.onPlayerUnGrabbed();
            if (enemy.titanNav != null) enemy.titanNav.StopNavigation();
            while (true)
            {
                condition(true);
                float time = enemy.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                // Requiring the eat state keeps the previous animation's late normalized time from
                // ending this state at once.
                if (time > 0.9f && ScreenUtil.stateEquals(enemy.animator, EnemyState.animNames[13])) {
                    broken(0);
                    break;
                }

                if (enemy.nextState != StateIds.Null) break;

                yield return null;
            }
        }
        else
        {
            while (true)
            {
                condition(false);
                if (enemy.nextState != StateIds.Null) break;
                yield return null;
            }
        }
    }

}
