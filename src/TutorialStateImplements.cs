/*
 * Tutorial enemy's idle state: the thinking instance stops navigation and plays the tutorial
 * animation, then every instance just polls condition until a next state is set, since nothing
 * inside ends it.
 */
using System.Collections;
using UnityEngine;

public static class TutorialStateImplements{

  // TutorialKyojinは何もしないが、picthを操ることで処理を実行する。
  public static IEnumerator TutorialState(this TutorialStatePack enemy, BasicEnemy.BreakCondition condition, BasicEnemy.OnLoopBroken broken){

    // Playerをにらみつけるように誘導。
    if (enemy.isThinking) {
      enemy.titanNav.StopNavigation();
      enemy.ChangeAnimation(EnemyState.TutorialState);
      while (true) {
        // The condition callback is the only way out of this state.
        condition(true);
        if(enemy.nextState != StateIds.Null) break;
        yield return null;
      }
    }

    // 死亡予約だったら、無視する。
    else{
      while(true) {
        condition(false);
        if(enemy.nextState != StateIds.Null) break;
        yield return null;
      }
    }
  }

}
