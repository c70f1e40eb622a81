using System;
using System.IO;
using UnityEngine;
using Xunit;

// Base of the tests that use the engine stand-in: each starts from a fresh engine with its own data folder.
public abstract class EngineTest : IDisposable
{
	protected readonly string dataDir;

	protected EngineTest()
	{
		dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		Engine.Reset();
	}

	// The user's input, as typed to the host ("click NAME", "type NAME TEXT", ...).
	protected static void input(string line)
	{
		Assert.True(Host.Do(line), line);
	}

	// The Photon client, the game's online flags, its mission's statics (the mission chosen, the titans' list) and the grab
	// camera's state (which a timer of the run ends) are the process's and outlive the engine's reset: the next test starts
	// as a fresh launch does (a first launch leaves the tutorial chosen, and a field entered after it plays as a tutorial).
	public void Dispose()
	{
		PhotonNetwork.Disconnect();
		Mission.selectedData = null;
		Mission.isOnlineMode = false;
		OnlineManager.isMMOMode = true;
		MMONetwork.isReady = false;
		GameManager.reset();
		CameraWork.motionState = CameraWork.MOTION_STATE_NONE;
		Engine.Reset();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}
