/*
 * Checks that ThreadUtil.Handle, called from a worker thread, holds its handler for the next
 * Engine.Step on the test thread, and that a second handler under the same key never runs.
 */
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in runs a game MonoBehaviour as the engine would.
public class EngineRunsGameCodeTests : EngineTest
{
	[Fact]
	public void ThreadUtil_RunsAHandlerFromAnotherThreadOnTheNextFrame()
	{
		ThreadUtil.Initialize();
		Assert.NotNull(GameObject.Find("ThreadUtil"));
		Engine.Step();
		int main = Thread.CurrentThread.ManagedThreadId, ranOn = 0, runs = 0;
		var worker = new Thread(() => {
			ThreadUtil.Handle(() => { ranOn = Thread.CurrentThread.ManagedThreadId; runs++; }, "once");
			ThreadUtil.Handle(() => runs++, "once");
		});
		worker.Start();
		worker.Join();
		Assert.Equal(0, runs);
		Engine.Step();
		Assert.Equal(1, runs);
		Assert.Equal(main, ranOn);
	}
}

