using System;
using System.IO;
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
}
