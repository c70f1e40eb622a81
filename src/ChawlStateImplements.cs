/*
 * Coroutines for an enemy that crawls: chasing a target, exposing its neck, holding and draining
 * the local player, and eating. Each one ends when it reports through broken, or when nextState is
 * set after condition runs. Thinking instances drive animation and navigation. In the chase, a
 * non-thinking instance also tests the attack range itself and can report broken(1). A private
 * helper walks a point along a 2D direction until the NavMesh sample moves away from it.
 */
using System.Collections;
using UnityEngine;

public static class ChawlStateImplements
{
    /// <summary>
    /// Stops navigation and asks for animation 14 on every frame until the animator reports "Run".
    /// This wait has no timeout, so the chase starts only once that state is reached. The chase
    /// then follows chaseTarget at walkSpeed.
    /// </summary>
    public static IEnumerator CrawlChaseState(this CrawlStatePack enemy,
            BasicEnemy.BreakCondition condition, BasicEnemy.OnLoopBroken broken,
            GameObject chaseTarget, float attackDistance, float abortDistance,float giveupTime,
            float walkSpeed)
    {
        if (enemy.isThinking)
        {
            // ナビゲーションリセット
            enemy.titanNav.StopNavigation();

            while (true)
            {
                enemy.ChangeAnimation(14);

                if (ScreenUtil.stateEquals(enemy.animator, "Run")) break;
                yield return null;
            }

            // The speed read here is put back with setSpeed on both exits that report through
            // broken.
            var originalSpeed = enemy.titanNav.getSpeed();
            Vector3 targetDestination = chaseTarget.transform.position;

            enemy.titanNav.MoveToGameObject(chaseTarget, walkSpeed);
            var startTime = Time.time;

            var fixedTime = 0.0f;

            while (true)
            {
                // fixedTime starts at zero, so the first frame always refreshes. After that, the
                // target position and a flattened direction are refreshed at most once every 0.01
                // seconds. A zero offset normalizes to a zero vector, which falls below 0.1 and is
                // replaced by Vector2.right.
                if (Time.time - fixedTime > 0.01f)
                {
                    targetDestination = chaseTarget.transform.position;

                    var direction = Player.vecConvert(chaseTarget.transform.position - enemy.transform.position).normalized;
                    if (direction.magnitude < 0.1f)
                    {
                        direction = Vector2.right;
                    }

                    fixedTime = Time.time;
                }

                // Range alone is not enough. The target must be the local player, on the ground,
                // with isInAttackToKyojin false.
                if (chaseTarget == Player.myPlayer.gameObject && 
                    Vector3.Distance(chaseTarget.transform.position,
                    enemy.transform.position) < attackDistance && 
                    !Player.myPlayer.isInAttackToKyojin&&
                    Player.myPlayer.isOnGround)
                {
                    enemy.titanNav.setSpeed(originalSpeed);
                    broken(1);
                    break;
                }

                // Either limit gives up. Example: with giveupTime 8 and a start at time 20, the
                // chase ends after time 28 even if the target stays in range.
                if (Vector3.Distance(chaseTarget.transform.position,
                    enemy.transform.position) > abortDistance || Time.time - startTime > giveupTime)
                {
                    Debug.Log("Chase Abort");
                    enemy.titanNav.setSpeed(originalSpeed);
                    broken(0);
                    break;
                }
                condition(true);

                if (enemy.nextState != StateIds.Null) break;

                yield return null;
            }
        }
        else
        {
            while (true)
            {
                condition(false);
                // A non-thinking copy runs the same range test, but it reports broken(1) without
                // touching speed or navigation.
                if (chaseTarget == Player.myPlayer.gameObject &&
                    Vector3.Distance(chaseTarget.transform.position,
                    enemy.transform.position) < attackDistance &&
                    !Player.myPlayer.isInAttackToKyojin &&
                    Player.myPlayer.isOnGround)
                {
                    broken(1);
                    break;
                }
                if (enemy.nextState != StateIds.Null) break;
                yield return null;
            }
        }
    }

    /// <summary>
    /// うなじ晒し状態
    /// </summary>
    public static IEnumerator CrawlExposeNeckState(this CrawlStatePack enemy, BasicEnemy.BreakCondition condition, BasicEnemy.OnLoopBroken broken, float neckexposingTime)
    {
        // Opens the neck weak point, closes both toes, and pins the position every frame. After
        // neckexposingTime seconds it calls broken(0) on each frame, and the loop ends once
        // nextState is set.
        if (enemy.isThinking)
        {
            enemy.ChangeAnimation(7);

            enemy.lefttoe.enabled = false;
            enemy.righttoe.enabled = false;
            enemy.neck.enabled = true;

            enemy.titanNav.StopNavigation();

            Vector3 enemyPos = enemy.transform.position;

            float timeLimit = neckexposingTime + Time.time;
            while (true)
            {
                enemy.transform.position = enemyPos;
                if (timeLimit < Time.time)
                {
                    broken(0);
                }

                condition(true);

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

    /// <summary>
    /// 這いずり攻撃状態
    /// </summary>
    public static IEnumerator CrawlAttackState(this CrawlStatePack enemy,
            BasicEnemy.BreakCondition condition, BasicEnemy.OnLoopBroken broken,
            GameObject chaseTarget, BasicEnemy basicenemy, float attackPoint)
    {
        // Only the animation change depends on isThinking. The hold runs whenever the target is
        // the local player, on thinking and non-thinking instances alike.
        if (enemy.isThinking)
        {
            enemy.ChangeAnimation(9);
        }

        if (chaseTarget == Player.myPlayer.gameObject)
        {
            EnemyUtils.setGrabbedCameraMode(true);
            Player.myPlayer.state.grabbingKyojinId
                    = OnlineManager.isMMOMode
                    ? basicenemy.mmoObject.objId
                    :"" + enemy.photonView.viewID;
            Player.myPlayer.onPlayerGrabbed(basicenemy);
            if (enemy.titanNav != null) enemy.titanNav.StopNavigation();
            bool ungrabbed = false;
            while (true)
            {
                // The drain rate is 5 × attackPoint ÷ guardPoint per second. With attackPoint 10
                // and guardPoint 2 that is 25 per second, about 0.42 per frame at 60 fps. Only hp
                // below zero moves on to CrawlEat.
                Player.myPlayer.onPlayerDamaged(
                    5 * attackPoint / Player.myPlayer.param.guardPoint * Time.deltaTime,basicenemy, true);

                if (Player.myPlayer.param.hp < 0)
                {
                    //食べるアニメーションに遷移
                    enemy.SetNextState(StateIds.CrawlEat);
                    break;
                }

                condition(true);

                if (enemy.nextState != StateIds.Null) break;

                //アニメーションが終了したら普通の這いずりに戻る
                float time = enemy.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;

                // The drop and the end are measured only while the animator is in "Attack", so the
                // time of the state before it cannot trigger them. The player is released once at
                // 0.9 and the state ends at 0.95.
                if (ScreenUtil.stateEquals(enemy.animator, "Attack"))
                {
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
                }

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

    /// <summary>
    /// 這いずり食事状態
    /// </summary>
    public static IEnumerator CrawlEatState(this CrawlStatePack enemy,
            BasicEnemy.BreakCondition condition, BasicEnemy.OnLoopBroken broken)
    {
        // The time is taken before the isThinking check. A thinking instance ends after a fixed
        // 1.5 seconds rather than on the animation time.
        float time = Time.time;
        if (enemy.isThinking)
        {
            enemy.ChangeAnimation(13);
            Player.myPlayer.onPlayerUnGrabbed();
            if (enemy.titanNav != null) enemy.titanNav.StopNavigation();
            while (true)
            {
                condition(true);
                if (Time.time - time > 1.5f)
                {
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

    // 指定したdirection方向に動く先のtargetPositionを求める
    private static Vector3 getChaseDestination(Vector2 direction, Vector3 targetDestination)
    {
        // Each step moves the point by the direction turned into 3D, then samples the NavMesh
        // within 100 units using area mask 1. The loop ends on the first step whose nearest
        // NavMesh point lies more than 0.1 away on the flattened plane, and that NavMesh point is
        // returned. No step limit applies.
        while (true)
        {
            targetDestination += Player.vecConvert(direction);

            NavMeshHit hit;
            NavMesh.SamplePosition(targetDestination, out hit, 100f, 1);
            if ((Player.vecConvert(targetDestination) - Player.vecConvert(hit.position)).magnitude > 0.1f)
            {
                targetDestination = hit.position;
                break;
            }
        }
        return targetDestination;
    }
}
