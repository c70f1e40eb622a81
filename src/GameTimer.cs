using UnityEngine;

/// <summary>
/// One-shot timers in game time: they wait while Time.timeScale is 0 (paused mission) and end
/// with the scene, so a mission's enemy spawns stop when it is left.
/// </summary>
public class GameTimer : SimpleTimer {

	public static new void setTimer(float delay, OnTimeIsComing callback) {
		add<GameTimer>(delay, callback);
	}

	protected override float now() {
		return Time.time;
	}
}
