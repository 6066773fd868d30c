/*
 * Starts the game on fresh data and checks the state the title is reached with, then that commands
 * sent as text through Program.Execute cannot change what only scene buttons reach.
 */
using System.IO;
using NUnit.Framework;
using UnityEngine;

public class StartTests
{
	[Test]
	public void StartReachesTheTitleWithWordsLoadedAndASaveFile()
	{
		string dir = World.NewDataDir();
		GameSystem game = World.StartGame(dir);

		Assert.IsTrue(game.IsLoadFinish);
		Assert.IsTrue(game.IsWordLoadFinish);
		Assert.AreSame(game.ObjMenuTitle, CtrlMenu.GetInstance().NewMenu);
		Assert.IsTrue(File.Exists(Path.Combine(dir, CtrlSaveData.FILENAME)));
		// The moon's sprite draws with its own shader's material from its first enable.
		Assert.AreEqual("ms020/MoonShader", ObjMoon.GetInstance().GetComponent<SpriteRenderer>().sharedMaterial.shader.name);
	}

	[Test]
	public void ThePlayerReachesOnlyWhatASceneButtonCould()
	{
		World.StartGame(World.NewDataDir());
		StubHost.RunSeconds(3f);
		// None of these three commands may take effect: the purchase flag stays false, no high
		// score appears and the option modal stays closed.
		Program.Execute("CtrlSaveData.SavePurchaseAllInPack true");
		Program.Execute("ObjMenuPractice.ChangeNext 2");
		Program.Execute("ObjMenuViewUnits.OnClickButtoneEitWordMasterRate 2");
		StubHost.RunSeconds(1f);
		Assert.IsFalse(CtrlSaveData.GetInstance().LoadPurchaseAllInPack());
		Assert.AreEqual(0, CtrlQuestion.GetInstance().GetStagePlayInfoHighScore());
		Assert.IsFalse(ObjModalSelectOption.GetInstance().gameObject.activeSelf);
	}
}
