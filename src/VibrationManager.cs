/*
 * Computes a per-frame screen offset from two parts: a random jitter that grows with player speed,
 * and a decaying shake for one second after MakeVibration.
 */
using UnityEngine;

public class VibrationManager : MonoBehaviour {
	
	public static Vector2 VibrateOffset;
	public static float magnitude;
	public static float time;
	public static float blurlevel;
	
	//振動倍率
	private static float MALTIPLIER_SPEED = 40f;
	private static float MALTIPLIER_MAGNITUDE = 1f;
	//return all to normal
	private static float DURATION = 1f;
	
	// Use this for initialization
	void Start () {
		blurlevel = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		if(Player.myPlayer == null){
			return;
		}
		
		VibrateOffset = Vector2.zero;
		
		//ぼかすコード
		blurlevel = Player.myPlayer.velocity.magnitude * 0.2f;
		// At speed 10, blurlevel is 2, so each axis jitters by up to 0.2.
		VibrateOffset = new Vector2(
			Random.value * blurlevel * 0.1f,
			Random.value * blurlevel * 0.1f
		);
		
		//振動コード
		if ( (Time.time - time) > DURATION ){
			return;
		}
		// factor runs from 0 to 1 over DURATION; halfway through, the wave's amplitude is half of
		// magnitude.
		float factor = (Time.time - time)/DURATION;
		VibrateOffset +=  
			Vector2.up*
			magnitude*
			(1-factor)*
			MALTIPLIER_MAGNITUDE*Mathf.Sin(
			factor*
			MALTIPLIER_SPEED
		);
	}
	
	public static void MakeVibration( float mag ){
		time = Time.time;
		magnitude = mag;
	}
}
