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

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}
