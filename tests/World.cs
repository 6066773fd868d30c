using System;
using System.IO;
using NUnit.Framework;
using UnityEngine;

/// <summary>What the tests share: fresh data folders.</summary>
public static class World
{
	public static string NewDataDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>A new world on that folder, run from the splash until the game's words are loaded.</summary>
	public static GameSystem StartGame(string dataDir)
	{
		Program.Start(dataDir);
		Assert.IsTrue(StubHost.RunUntil(() => StubHost.FindLive<GameSystem>() != null && StubHost.FindLive<GameSystem>().IsWordLoadFinish, 30f));
		return GameSystem.GetInstance();
	}
}
