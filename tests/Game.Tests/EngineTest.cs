using System;
using System.IO;
using UnityEngine;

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

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}
