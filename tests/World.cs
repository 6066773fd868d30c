using System;
using System.IO;
using UnityEngine;

/// <summary>A fresh engine world for a test: a new temp folder as persistentDataPath, time at 0.</summary>
public static class World
{
	public static string Fresh()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		StubHost.ResetWorld(dir);
		return dir;
	}
}
