/*
 * Static helpers for enemy state routines: hit tests that check whether the local player is within
 * range (and, for one test, inside a view cone) and not in no-damage mode, sighting tests for the
 * player or the player's own horse, a grabbed-camera switch, and random NavMesh destinations and
 * durations. Directions are compared as the 2D vectors that Player.vecConvert returns. Most checks
 * read the shared Player.myPlayer instance, so they depend on the player existing.
 */
using UnityEngine;

public class EnemyUtils : MonoBehaviour {

  public static bool myJudgement(Transform enemy, float AttackDistance, bool isThinking, float height = 0, GameObject target = null) {
    // 巨人から見たプレイヤーとの角度と距離を出す。
    print( "JUDGEMENT" );

    Vector3 d;
    // With no target given, the local player is the one tested.
    if( target == null ){
      // The vector starts at the enemy's position raised by height, so a caller can test from a
      // point above the feet (the punch passes its scaled body height); the distance therefore
      // includes that vertical gap.
      d = Player.myPlayer.transform.position - new Vector3(enemy.position.x, enemy.position.y + height, enemy.position.z);
    } else {
      d = target.transform.position - new Vector3(enemy.position.x, enemy.position.y + height, enemy.position.z);
    }

    // 思考ルーチンでの攻撃の場合は狭まい視野角にする。
    float angle = isThinking ? 60 : 90;

    // All three must hold: distance strictly under AttackDistance, angle under 60 degrees
    // (thinking) or 90 degrees, and no-damage mode off; the no-damage check reads Player.myPlayer
    // even when another target was passed.
    if (d.magnitude < AttackDistance && Vector2.Angle(Player.vecConvert(enemy.forward), Player.vecConvert(d)) < angle && !Player.myPlayer.isInNoDamageMode) {
      print( "SUCCEED" );

      // In the tutorial, a grounded player whose "kyojin_grab" listener returns true turns a hit
      // into a miss.
      if( GameManager.manager.isTutorial && Player.myPlayer.isOnGround ){
        if( TutorialPointerManager.manager.tutorialListener( "kyojin_grab" ) ){
          Debug.Log( "[TUTORIAL] GRAB DODGED." );
          return false;
        }
      }

      return true;
    } else {
      // These prints only report reasons; the result is already false.
      if( d.magnitude > AttackDistance ) print( "distance is too far" );
      if( Vector2.Angle(Player.vecConvert(enemy.forward), Player.vecConvert(d)) > 60 ) print( "angle is too dull" );
      if( Player.myPlayer.isInNoDamageMode ) print( "player is in no damage mode" );
      print( "FAILED" );
      return false;
    }
  }

  //preTitan : false...preTitan is not included in myJudgement
  public static bool myJudgementNoAngle(Transform enemy, float AttackDistance, bool isThinking) {
    print( "JUDGEMENT_NoAngle" );

    // No height offset and no view cone here.
    Vector3 d = Player.myPlayer.transform.position - enemy.position;

    // A player who is not on the ground is never hit by this test.
    if (d.magnitude < AttackDistance && !Player.myPlayer.isInNoDamageMode && Player.myPlayer.isOnGround) {
      print( "SUCCEED" );
      return true;
    } else {
      if( d.magnitude > AttackDistance ) print( "distance is too far" );
      if( Player.myPlayer.isInNoDamageMode ) print( "player is in no damage mode" );
      if( !Player.myPlayer.isOnGround ) print( "player is not on ground" );
      print( "FAILED" );
      return false;
    }
  }

  public static void setGrabbedCameraMode(bool isGrabbedMode){
    if(isGrabbedMode){
      // Stores the camera position at the moment of the grab, then a 1.5 s timer moves the state
      // on to grabbed; passing false changes nothing.
      CameraWork.motionState = CameraWork.MOTION_STATE_GRAB_STARTED;
      CameraWork.GrabbedPosition = Camera.main.transform.position;
      SimpleTimer.setTimer(1.5f, () => {
        CameraWork.motionState = CameraWork.MOTION_STATE_GRABBED;
      });
    }
    return;
  }

  // boss3の視認ルーチンです
  public static bool searchMyPlayer(BasicEnemy e, float findPlayerDistance, float findPlayerAngle) {
    // Any exception inside, such as Player.myPlayer not existing yet, is logged and reported as
    // not found.
    try {    // for debug, "Player.myPlayer" is null until the player appears.
      // Only a player with the normal visual type can be seen, and then both distance and angle
      // must be strictly under their limits.
      if(Player.myPlayer.state.playerVisualType == PlayerState.PLAYER_VISUAL_NORMAL) {
        Vector3 d = Player.myPlayer.transform.position - e.transform.position;
        if(d.magnitude < findPlayerDistance) {
          if(Vector2.Angle(Player.vecConvert(e.transform.forward), Player.vecConvert(d)) < findPlayerAngle) {
              return true;
          }
        }
      }
    } catch {
      Debug.LogWarning("[EnemyUtils] Player is not ready.");
      return false;
    }
    return false;
  }

  // MMO版 かつ かつ 怖い人が馬に乗っていた場合
  public static HorseScript searchMyHorse(BasicEnemy e, float findDistance, float findAngle) {
      try
      {
          // Outside MMO mode the result is always null; otherwise the first horse in scan order
          // that shares the local player's owner id and is in range and in the cone is returned.
          if (OnlineManager.isMMOMode)
          {
              var horses = FindObjectsOfType(typeof(HorseScript)) as HorseScript[];
              foreach (var horse in horses)
              {
                  if (Player.myPlayer.mmoObject.ownerId.Equals(horse.mmoObject.ownerId))
                  {
                      Vector3 d = horse.transform.position - e.transform.position;
                      if (d.magnitude < findDistance)
                      {
                          if (Vector2.Angle(Player.vecConvert(e.transform.forward), Player.vecConvert(d)) < findAngle)
                          {
                              Debug.Log("[EnemyUtils] Horse true");
                              return horse;
                          }
                      }
                  }
              }
          }
      }
      catch
      {
          Debug.LogWarning("[EnemyUtils] Horse is not ready.");
          return null;
      }
      return null;
  }

  public static Vector3 getRandomDestination(Transform enemyPosition, float angle = 360) {    // enemy turns to random destination
    float radius = 200.0f;

    // The angle is the full cone width, halved for the sampler; the default 360 gives a half-angle
    // of 180, which accepts any direction. The sampled direction lies inside the unit circle, so
    // the point is up to 200 units away.
    Vector3 destination = randomDirectionWithAngleInside(angle / 2f, Player.vecConvert(enemyPosition.forward)) * radius;
    destination += enemyPosition.position;

    NavMeshHit hit;
    // Snaps to a NavMesh point within 200 units using area mask 1; only its x and z are kept, and
    // the height is reset to the enemy's own.
    NavMesh.SamplePosition(destination, out hit, radius, 1);
    Vector3 finalPosition = hit.position;
    return new Vector3(finalPosition.x, enemyPosition.position.y, finalPosition.z);
  }

  public static Vector3 GetNearestNavMeshPoint(Transform enemyPosition, Vector3 mapCenter) {
    float radius = 200.0f;

    NavMeshHit hit;
    // Samples around the enemy's own position, not mapCenter, and keeps the enemy's height.
    NavMesh.SamplePosition(enemyPosition.position, out hit, radius, 1);
    Vector3 finalPosition = hit.position;
    return new Vector3(finalPosition.x, enemyPosition.position.y, finalPosition.z);
  }

  // soccerからお借りしました
  public static Vector3 randomDirectionWithAngleInside (float degrees, Vector2 forward){
    //球の半径＝１として、単位球内の点を指定します
    Vector2 v2 = UnityEngine.Random.insideUnitCircle;
    // Rejection sampling: points are redrawn until their angle from forward is at most degrees;
    // with degrees 30 about one draw in six is accepted, and degrees of 180 or more accept the
    // first draw.
    float angle = Vector2.Angle(forward, v2);

    //角度を指定して、方向が degrees 以下になったら終了
    while(angle > degrees) {
      v2 = UnityEngine.Random.insideUnitCircle;
      angle = Vector2.Angle(forward, v2);
    }

    return Player.vecConvert(v2);
  }

  public static float getRandomDuration(float min, float max) {      // generate random seconds
    // Maps Random.value linearly onto min..max; for example min 2, max 5 and value 0.4 give 3 ×
    // 0.4 + 2 = 3.2 seconds.
    return (max - min) * UnityEngine.Random.value + min;
  }
}
