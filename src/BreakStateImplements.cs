/*
 * Coroutines for the states an enemy enters when a weak point breaks: limping on one leg, exposing
 * its neck, and a short stagger. Each one switches the neck and toe components on or off to choose
 * which weak points are active. Each also holds the enemy in place, and it reports through broken
 * when its timer runs out. StaggerState also picks its own next state before reporting.
 */
using System.Collections;
using UnityEngine;

public static class BreakStateImplements
{
    /// <summary>
    /// Navigation starts toward a random point at half walkSpeed, but the position is written back
    /// to where the enemy stood on every frame.
    /// </summary>
    public static IEnumerator RightBreakingState(this BreakStatePack enemy,
                        BasicEnemy.BreakCondition condition,
                        BasicEnemy.OnLoopBroken broken,
                        float weakPointLifeMax,
                        float restoreSpeed,
                        float restore_time_const,
                        float walkSpeed)
    {
        if (enemy.isThinking)
        {
            enemy.ChangeAnimation(2);
            if (GameManager.manager.isTutorial)
            {
                TutorialPointerManager.manager.tutorialListener("kyojin_knee");
            }
            enemy.neck.enabled = false;
            //生き残ってる方の足で歩く
            enemy.righttoe.enabled = false;
            enemy.lefttoe.enabled = true;
            //歩きアニメ
            enemy.titanNav.MoveToRandomPosition(walkSpeed/2, false);
            // Recovery comes after half the time it would take to refill weakPointLifeMax at
            // restoreSpeed × restore_time_const. Example: 100 ÷ (10 × 2) × 0.5 = 2.5 seconds after
            // entry.
            float restoreTime = (weakPointLifeMax) / (restoreSpeed * restore_time_const) * 0.5f + Time.time;
            var originalPosition = enemy.transform.position;
            while (true)
            {
                // 痛がってるときは移動しない
                enemy.transform.position = originalPosition; // 動かさない

                // 痛がってる時間が末尾に来たら復帰させる
                if (Time.time > restoreTime && restoreTime > 1.0f)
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

    public static IEnumerator ExposeNeckState(this BreakStatePack enemy, BasicEnemy.BreakCondition condition, BasicEnemy.OnLoopBroken broken, float neckExposingTime
        , bool withHand = false)
    {
        if (enemy.isThinking)
        {
            if (GameManager.manager.isTutorial)
            {
                TutorialPointerManager.manager.tutorialListener("kyojin_knee");
            }
            if (withHand) enemy.ChangeAnimation(20);
            else enemy.ChangeAnimation(7);
            enemy.neck.enabled = true;
            enemy.righttoe.enabled = false;
            enemy.lefttoe.enabled = false;
            enemy.titanNav.StopNavigation();
            // Example: a neckExposingTime of 3 entered at time 10 restores after time 13.
            float restoreTime = neckExposingTime + Time.time;
            var originalPosition = enemy.transform.position;
            // Rotation is saved as well as position and both are restored every frame, so the
            // enemy neither moves nor turns while the neck is exposed.
            var originalRotation = enemy.transform.rotation;
            while (true)
            {
                // 痛がってるときは移動しない
                enemy.transform.position = originalPosition; // 動かさない
                enemy.transform.rotation = originalRotation;

                // 痛がってる時間が末尾に来たら復帰させる
                if (Time.time > restoreTime)
                {
                    Debug.Log("Neck restored.");
                    broken(0);
                    break;
                }
                condition(true);

                if (enemy.nextState != StateIds.Null)
                {
                    // The "F" format prints the next state's enum name in the log.
                    Debug.LogWarning("[EXPOSE INTERRUPTED!] state:" + enemy.nextState.ToString("F"));
                    break;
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

    // よろめき状態
    // HPが0になったときに発生するよろめきモーションを行う
    public static IEnumerator StaggerState(this BreakStatePack enemy, BasicEnemy.BreakCondition condition, BasicEnemy.OnLoopBroken broken)
    {
        var time = Time.time;
        if (enemy.isThinking)
        {
            enemy.ChangeAnimation(12);
            if (enemy.titanNav != null) enemy.titanNav.StopNavigation();

            // isWalkToGoal is switched off and a 4-second timer switches it back on. The timer is
            // set only when the flag was on, so a stagger never turns it on for an enemy that was
            // not walking to a goal.
            if (enemy.isWalkToGoal)
            {
                SimpleTimer.setTimer(4.0f, () => enemy.isWalkToGoal = true);
                enemy.isWalkToGoal = false;
            }

            while (true)
            {
                // よろめきは1秒停止
                if (Time.time - time > 1.0f)
                {
                    // After one second, a disabled right toe with needBothToeBreak set leads to
                    // RightBreaking; otherwise the enemy goes to RandomWalk. The next state is set
                    // before broken(0) is called.
                    if (!enemy.righttoe.enabled && enemy.needBothToeBreak)
                        enemy.SetNextState(StateIds.RightBreaking);
                    else
                        enemy.SetNextState(StateIds.RandomWalk);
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
}
