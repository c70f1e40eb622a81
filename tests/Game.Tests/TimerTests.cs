using UnityEngine;
using Xunit;

public class TimerTests : EngineTest {

	[Fact]
	public void DismissedTimerNeverFiresWhileKeptOneFiresOnceEvenPaused() {
		int kept = 0, dismissed = 0;
		SimpleTimer.OnTimeIsComing cancelled = () => dismissed++;
		SimpleTimer.setTimer(0.5f, () => kept++);
		SimpleTimer.setTimer(0.5f, cancelled);
		SimpleTimer.dismissTimer(cancelled);
		// The tutorial's halt and the pause dialogs stop game time and still wait on timers.
		Time.timeScale = 0f;
		Engine.Run(2f);
		Assert.Equal(1, kept);
		Assert.Equal(0, dismissed);
	}

	[Fact]
	public void GameTimerWaitsWhileGameIsPaused() {
		int spawned = 0;
		GameTimer.setTimer(0.5f, () => spawned++);
		Time.timeScale = 0f;
		Engine.Run(1f);
		Assert.Equal(0, spawned);
		Time.timeScale = 1f;
		Engine.Run(1f);
		Assert.Equal(1, spawned);
	}
}
