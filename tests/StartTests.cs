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
	}

	[Test]
	public void StageRecordsComeBackAfterARestart()
	{
		string dir = World.NewDataDir();
		World.StartGame(dir);
		StagePlayInfo saved = new StagePlayInfo { _stageId = 1, _categoryId = 0, _playCount = 3, _highScore = 1200, _masterRate = 40,
			_scoreHistory = new[] { 1000, 1200 }, _tryCounts = new[] { 2, 1 }, _goodCounts = new[] { 1, 1 },
			_normalCounts = new[] { 1, 0 }, _badCounts = new[] { 0, 0 }, _lastPlayDate = "2026-12-14" };
		CtrlSaveData.GetInstance().SaveStagePlayInfo(saved);

		// A new world on the same folder loads the records through CtrlSaveData.LoadStagePlayInfos.
		World.StartGame(dir);
		StagePlayInfo loaded = System.Array.Find(CtrlQuestion.GetInstance().StagePlayInfos, info => info._stageId == 1);

		saved._isLoad = true;
		Assert.AreEqual(JsonUtility.ToJson(saved), JsonUtility.ToJson(loaded));
	}

	[Test]
	public void ThePlayerReachesOnlyWhatASceneButtonCould()
	{
		World.StartGame(World.NewDataDir());
		StubHost.RunSeconds(3f);
		Program.Execute("CtrlSaveData.SavePurchaseAllInPack true");
		Program.Execute("ObjMenuPractice.ChangeNext 2");
		StubHost.RunSeconds(1f);
		Assert.IsFalse(CtrlSaveData.GetInstance().LoadPurchaseAllInPack());
		Assert.IsFalse(ObjModalSelectOption.GetInstance().gameObject.activeSelf);
	}
}
