/*
 * Fleeing state: the thinking instance plays the run animation, asks navigation for random
 * movement at runSpeed, and reports broken(0) after duration seconds, while any other instance
 * just polls condition(false) until a next state is set.
 */
using System.Collections;
using UnityEngine;

public static class RunStateImplements{

  // 逃げ回ります。
  public static IEnumerator RunState(this BasicStatePack enemy, BasicEnemy.BreakCondition condition, BasicEnemy.OnLoopBroken broken, float duration, float runSpeed)
  {
    if (enemy.isThinking)
    {
      enemy.ChangeAnimation(EnemyState.SubtitanRunState);
      float startTime = Time.time;
      // Called once; navigation keeps picking new random points while it stays in random mode, and
      // if it is already random this call changes nothing, speed included.
      enemy.titanNav.MoveToRandomPosition(runSpeed);

      while (true)
      {
        if (Time.time - startTime > duration)
        {
          broken(0);
          break;
        }

        condition(true);
        if(enemy.nextState != StateIds.Null) break;
        yield return null;
      }
    }
    else
    {
      while(true)
      {
        condition(false);
        if (enemy.nextState != StateIds.Null) break;
        yield return null;
      }
    }
  }
}
