// Test helper: each test boots the program as the start does, with its own persistent folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string UserFolder;

	protected GameTest()
	{
		UserFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", UserFolder);
		Environment.SetEnvironmentVariable("GAME_LOG", "0");
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		if (Directory.Exists(UserFolder))
		{
			Directory.Delete(UserFolder, true);
		}
	}
}
