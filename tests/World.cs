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

	/// <summary>The game's statics as a new process has them (they outlive StubHost.ResetWorld); sdk: the publisher SDK is on.</summary>
	public static void NewProcess(bool sdk)
	{
		const System.Reflection.BindingFlags any = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static;
		CtrlTTS.iSSDK = sdk;
		typeof(ObjMenuTitle).GetField("IsLogin", any).SetValue(null, false);
		typeof(CtrlIap).GetField("_StoreController", any).SetValue(null, null);
		typeof(CtrlIap).GetField("_StoreExtensionProvider", any).SetValue(null, null);
	}

	/// <summary>A new world on that folder, run from the splash until the game's words are loaded.</summary>
	public static GameSystem StartGame(string dataDir)
	{
		Program.Start(dataDir);
		Assert.IsTrue(StubHost.RunUntil(() => StubHost.FindLive<GameSystem>() != null && StubHost.FindLive<GameSystem>().IsWordLoadFinish, 30f));
		return GameSystem.GetInstance();
	}
}
