/*
 * Starts the program on fresh data and checks that the splash scene unloads within ten seconds, no
 * sooner than two, leaving SceneAppend and GameSystem loaded.
 */
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashTests
{
	[Test]
	public void SplashLeavesTheGameScenesLoadedAfterItsMinimumTime()
	{
		Program.Start(World.NewDataDir());

		Assert.IsTrue(StubHost.RunUntil(() => !SceneManager.GetSceneByName("Splash").isLoaded, 10f));

		Assert.GreaterOrEqual(Time.realtimeSinceStartup, 2.0f);
		Assert.IsTrue(SceneManager.GetSceneByName("SceneAppend").isLoaded);
		Assert.IsTrue(SceneManager.GetSceneByName("GameSystem").isLoaded);
	}
}
