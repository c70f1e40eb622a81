using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public static class BasicStateImplements
{
    public const float NavMeshAdjustInterval = 3.0f;
    public const float NavMeshAdjustDistance = 4.0f;

    // 待機状態
    // 指定された時間内は何もしない
    public static IEnumerator IdleState(this BasicStatePack enemy,
                                        BasicEnemy.BreakCondition condition,
                                        BasicEnemy.OnLoopBroken broken,
                                        float duration = 2f)
    {
        if(Player.myPlayer != null && Player.myPlayer.isGrabbed)
        {
            Player.myPlayer.onPlayerUnGrabbed();
        }
        if (enemy.isThinking)
        {
            enemy.titanNav.StopHere();
            enemy.ChangeAnimation(0);
            var time = Time.time;
            while (true)
            {
                // 何もしない
                if (Time.time - time > duration)
                {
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
                if (enemy.nextState != StateIds.Null) break;
                yield return null;
            }
        }
    }

    // ランダム徘徊状態
    // ランダムに指定範囲内をふらふら散歩する
    public static IEnumerator RandomWalkState(this BasicStatePack enemy,
                    BasicEnemy.BreakCondition condition,
                    BasicEnemy.OnLoopBroken broken, float duration, float walkSpeed, float randomAngle = 360.0f)
    {
        if (enemy.isThinking)
        {
            enemy.ChangeAnimation(1);
            float time = Time.time;
            enemy.titanNav.MoveToRandomPosition(walkSpeed, false);
            while (true)
            {
                // 時間制限を超えたらbreakする
                if (Time.time - time > duration)
                {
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
                if (enemy.nextState != StateIds.Null) break;
                yield return null;
            }
        }
    }

    // 目的地へ歩く状態
    public static IEnumerator WalkToState(this BasicStatePack enemy,
            BasicEnemy.BreakCondition condition,
            BasicEnemy.OnLoopBroken broken,
            Vector3 destination,
            float walkSpeed)
    {
        if (enemy.isThinking)
        {
            enemy.ChangeAnimation(1);
            float time = Time.time;
            enemy.titanNav.MoveToPosition(destination, walkSpeed);
            while (true)
            {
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

    // プレイヤー追跡状態
    // プレイヤーのいる位置に直線的に向かってくる
    // 射程圏内に入った場合は停止して他の処理に受け渡す
    public static IEnumerator ChaseState(this BasicStatePack enemy,
            BasicEnemy.BreakCondition condition,
            BasicEnemy.OnLoopBroken broken,
            GameObject chaseTarget, float attackDistance,
            float abortDistance, float walkSpeed,
            float abortTime = float.MaxValue, bool isRun = false)
    {
        if (enemy.isThinking)
        {
            // アニメーションの設定
            if (isRun)
            {
                enemy.ChangeAnimation(14);
            }
            else
            {
                enemy.ChangeAnimation(1); //走ってないなら歩けってことだよ（スピード調整不可）
            }

            enemy.titanNav.MoveToGameObject(chaseTarget, walkSpeed);
            var startTime = Time.time;
            while (true)
            {
                if (Time.time - startTime > abortTime)
                {
                    Debug.Log("Chase Abort[2]");
                    broken(2);
                    break;
                }

                if (Vector3.Distance(chaseTarget.transform.position, enemy.transform.position) < attackDistance)
                {
                    Debug.Log("Chase Abort[1]");
                    broken(1);
                    break;
                }

                if (Vector3.Distance(chaseTarget.transform.position, enemy.transform.position) > abortDistance)
                {
                    Debug.Log("Chase Abort[0]");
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
                if (enemy.nextState != StateIds.Null) break;
                yield return null;
            }
        }
    }

    // 死亡状態
    // 頭が壊れた時に発生する死亡モーションを行う
    // 復活させない場合は永遠に死んだままにする
    public static IEnumerator DeadState(this BasicStatePack enemy, BasicEnemy.BreakCondition condition, BasicEnemy.OnLoopBroken broken)
    {
        if (enemy.isThinking)
        {
            enemy.ChangeAnimation(5);
            if (enemy.titanNav != null) enemy.titanNav.StopHere();
            while (true)
            {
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
