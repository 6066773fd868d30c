/*
 * Tests the bookmark lists and the review stage through CtrlQuestion and CtrlWordDataHistory,
 * reached by the shorthands Q and H. Start boots the game scene on a data folder and saves both
 * first-check flags; passing the same folder again stands for a restart on that save. Tests set
 * the current category and stage directly, then call the same methods the word list, results
 * screen and dialogs call. They check bookmarks, mastery, sort order and the review cool-down.
 * QuitLog captures what the game prints when the app is left, which is how scheduled notices are
 * checked.
 */
using System;
using System.IO;
using NUnit.Framework;
using UnityEngine;

/// <summary>Bookmarks, the review (brush-up) stages and their cool-down, through GameSystem's joins.</summary>
public class HistoryTests
{
	private static CtrlQuestion Q { get { return CtrlQuestion.GetInstance(); } }
	private static CtrlWordDataHistory H { get { return CtrlWordDataHistory.GetInstance(); } }

	// Starts the GameSystem scene on dir (a fresh one when null), as a restart of the game on that save data.
	private static string Start(string dir = null)
	{
		dir = dir ?? World.NewDataDir();
		World.StartGame(dir);
		// Saved on every start, restarts included, so a restart on the same folder has them too.
		CtrlSaveData.GetInstance().SaveFirstCheckOn(true);
		CtrlSaveData.GetInstance().SaveFirstCheckOff(true);
		return dir;
	}

	private static object Field(object o, string name)
	{
		// Reads a private instance field by reflection; GetField gives null for an unknown name,
		// so a misspelt name ends in a NullReferenceException at GetValue.
		return o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
	}

	// What the game logs while the app is left (the engine sends OnApplicationQuit).
	private static string QuitLog()
	{
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		try {
			Application.Quit();
		} finally {
			// Restored in finally so a throwing Quit does not leave Console writing into the
			// capture.
			Console.SetOut(stdout);
		}
		return log.ToString();
	}

	private static void SelectStage(int categoryId, int stageIndex)
	{
		Q.CurrentCategoryId = categoryId;
		// CurrentStageId takes the stage's index in its category; the review stage is picked as
		// index 0 of StageIdCheckWordDataHistory.
		Q.CurrentStageId = stageIndex;
	}

	// The word list of the current stage, as ObjMenuViewUnits shows it; returns its cells.
	private static ObjMenuViewUnitsCell[] OpenWordList()
	{
		ObjMenuViewUnits menu = GameSystem.GetInstance().ObjMenuViewUnits;
		menu.gameObject.SetActive(true);
		menu.Open();
		// Only cells active in the hierarchy count; stages 0 and 1 each list 25.
		return Array.FindAll(menu.GetComponentsInChildren<ObjMenuViewUnitsCell>(false), c => c.gameObject.activeInHierarchy);
	}

	// Answers in play as CtrlInputArea does: a Good answer takes 0 s, a Bad one 30 s.
	private static void Answer(int questionOrderIndex, bool good)
	{
		// The first argument is the answer time, 0 s for Good and 30 s for Bad; the stage is the
		// current one and the word is picked by its order index.
		Q.AddTryWordHistory(good ? 0f : 30f, Q.CurrentStageId, questionOrderIndex, false, false, 0, 1f);
	}

	[Test]
	public void WordBookmarkedInTheWordListIsPlayedInTheReviewStageAfterARestart()
	{
		string dir = Start();
		SelectStage(0, 1);
		ObjMenuViewUnitsCell[] cells = OpenWordList();
		Assert.AreEqual(25, cells.Length);
		// Checking cell 2 bookmarks word 2 of stage 1 under StageIdCheckWordDataHistory; after the
		// restart that entry alone makes up the review stage's single unit.
		cells[2].OnToggleChangeCheck(true);
		GameSystem.GetInstance().ObjMenuViewUnits.Close();

		Start(dir);
		Assert.IsTrue(H.IsExistWordDataHistory(CtrlQuestion.StageIdCheckWordDataHistory, 1, 2));
		SelectStage(CtrlQuestion.StageIdCheckWordDataHistory, 0);
		Assert.IsTrue(Q.IsPlayEnableCheckWordDataHistoryStage());
		Assert.AreEqual(1, Q.CurrentStageData.units.Length);
		Assert.AreEqual(Q.GetStageData(1).units[2].enWord, Q.CurrentStageData.units[0].enWord);

		SelectStage(0, 1);
		// Unchecking removes the bookmark, and with no bookmarks left the review stage can no
		// longer be played.
		OpenWordList()[2].OnToggleChangeCheck(false);
		Assert.IsFalse(H.IsExistWordDataHistory(CtrlQuestion.StageIdCheckWordDataHistory, 1, 2));
		SelectStage(CtrlQuestion.StageIdCheckWordDataHistory, 0);
		Assert.IsFalse(Q.IsPlayEnableCheckWordDataHistoryStage());
	}

	[Test]
	public void WordListShowsMasteryAndKeepsTheChosenSortOrder()
	{
		Start();
		SelectStage(0, 0);
		// Word 1 gets two good counts and word 3 one bad, which the list shows as mastery 60 and
		// 0.
		Q.AddStagePlayInfoWordGoodCount(1);
		Q.AddStagePlayInfoWordGoodCount(1);
		Q.AddStagePlayInfoWordBadCount(3);
		OpenWordList();
		Assert.AreEqual(60, Q.ViewDatas[1]._masterRate);
		Assert.AreEqual(0, Q.ViewDatas[3]._masterRate);

		ObjModalSettingViewUnitsSort sort = GameSystem.GetInstance().ObjModalSettingViewUnitsSort;
		sort.OpenFromViewUnitsMenu();
		// Sorting by mastery, highest first, puts word 1 (mastery 60) at the top, and the chosen
		// order is saved.
		sort.OnClickViewUnitsSort((int)ObjMenuViewUnits.ESortOrder.MasterRateDec);
		sort.Close();
		Assert.AreEqual(1, Q.ViewDatas[0]._questionIndex);
		Assert.AreEqual((int)ObjMenuViewUnits.ESortOrder.MasterRateDec, CtrlSaveData.GetInstance().LoadViewUnitsSortOrder());

		GameSystem.GetInstance().ObjMenuViewUnits.Close();
		// The reopened list keeps the saved order and still shows all 25 words.
		ObjMenuViewUnitsCell[] cells = OpenWordList();
		Assert.AreEqual(1, Q.ViewDatas[0]._questionIndex);
		Assert.AreEqual(25, cells.Length);
	}

	[Test]
	public void HiddenMasteryEditFillsTheStageAndAutoDeleteThenDropsItsBookmarks()
	{
		Start();
		SelectStage(0, 2);
		// Word 0 of stage 2 is bookmarked before the hidden edit, so the edit's effect on
		// bookmarks can be seen.
		H.AddWordDataHistory(CtrlQuestion.StageIdCheckWordDataHistory, 2, 0);
		OpenWordList();
		// Edit button 0 sets the stage to mastery 100 and high score 15000; in BackendTests,
		// button 1 gives 30000.
		GameSystem.GetInstance().ObjMenuViewUnits.OnClickButtoneEitWordMasterRate(0);
		Assert.AreEqual(100, Q.GetStagePlayInfoStageMasterRate(2));
		Assert.AreEqual(15000, Q.GetStagePlayInfoHighScore());

		// A mastered word leaves the bookmarks when listed, unless auto delete is switched off.
		CtrlSaveData.GetInstance().SaveAutoCheckWordDel(false);
		// Listing the words is the step that removes mastered words from the bookmarks, so it is
		// called once with auto delete off and once with it on.
		Q.GetDataScrollViewUnit();
		Assert.IsTrue(H.IsExistWordDataHistory(CtrlQuestion.StageIdCheckWordDataHistory, 2, 0));
		CtrlSaveData.GetInstance().SaveAutoCheckWordDel(true);
		Q.GetDataScrollViewUnit();
		Assert.IsFalse(H.IsExistWordDataHistory(CtrlQuestion.StageIdCheckWordDataHistory, 2, 0));
		// With its bookmark gone, the first listed word shows as not checked.
		Assert.IsFalse(Q.ViewDatas[0]._checkEnable);
	}

	[Test]
	public void ResultsBookmarkBadWordsWhenAutoAddIsOnAndBecomeTheRecordList()
	{
		Start();
		SelectStage(0, 0);
		// Stage data is set up before answering, as a play would do.
		Q.InitStageData();
		// Word 0 answered Bad is bookmarked by the results and word 1 answered Good is not; the
		// record list holds both answered words, hence 2.
		Answer(0, false);
		Answer(1, true);
		Q.GetResultDataScrollViewUnit();
		Assert.IsTrue(H.IsExistWordDataHistory(CtrlQuestion.StageIdCheckWordDataHistory, 0, 0));
		Assert.IsFalse(H.IsExistWordDataHistory(CtrlQuestion.StageIdCheckWordDataHistory, 0, 1));
		Assert.AreEqual(2, H.GetQueryListItemCheckWordDataHistory(CtrlQuestion.StageIdRecordWordDataHistory).Count);

		// Switched off in the settings: a Bad word stays out; the next play replaces the record list.
		GameSystem.GetInstance().ObjModalSettingAutoCheckWord.OnClickAutoCheckWordAdd(0);
		SelectStage(0, 1);
		Q.InitStageData();
		Answer(3, false);
		Q.GetResultDataScrollViewUnit();
		Assert.IsFalse(H.IsExistWordDataHistory(CtrlQuestion.StageIdCheckWordDataHistory, 1, 3));
		// The cached word data is dropped first so the record list is read as now saved; one
		// entry, from stage index 1, shows that the second play replaced the first play's list.
		H.ResetCachedWordData();
		Assert.AreEqual(1, H.GetQueryListItemCheckWordDataHistory(CtrlQuestion.StageIdRecordWordDataHistory).Count);
		Assert.AreEqual(1, H.GetQueryListItemCheckWordDataHistory(CtrlQuestion.StageIdRecordWordDataHistory)[0].stageIndex);
	}

	[Test]
	public void ReviewStagePlayedToResultsCreditsTheSourceWordsAndStartsTheCoolDown()
	{
		string dir = Start();
		CtrlSaveData.GetInstance().SaveVisualLevel((int)CtrlScreen.EVisualLevel.Simple);
		// Bookmarks from two different source stages, 1 and 1000, make up the review stage.
		H.AddWordDataHistory(CtrlQuestion.StageIdCheckWordDataHistory, 1, 3);
		H.AddWordDataHistory(CtrlQuestion.StageIdCheckWordDataHistory, 1000, 2);
		Assert.IsFalse(H.IsAlreadyPlayBrushUpStage());
		SelectStage(CtrlQuestion.StageIdCheckWordDataHistory, 0);
		Assert.IsTrue(Q.IsPlayEnableBrushUpStage());
		Assert.IsTrue(StubHost.RunUntil(() => GameSystem.GetInstance().ObjMenuTitle.gameObject.activeSelf, 10f));
		StubHost.RunSeconds(1f);
		GameSystem.GetInstance().ObjModalSelectOption.Open();
		GameSystem.GetInstance().ObjModalSelectOption.OnClickButtonPlay();
		Assert.IsTrue(StubHost.RunUntil(() => GameSystem.GetInstance().CtrlGame.activeSelf, 10f));
		Answer(1, true);
		CtrlMenu.GetInstance().ChangeGameToMenu();
		Assert.IsTrue(StubHost.RunUntil(() => GameSystem.GetInstance().ObjMenuResult.gameObject.activeSelf, 10f));
		StubHost.RunSeconds(1f);

		// After the results, the cached source stages are exactly the two bookmarked stages.
		CollectionAssert.AreEquivalent(new[] { 1, 1000 }, H.ChachedWordOriginalStages);
		SelectStage(1000, 0);
		// The one Good answer shows on the source word's own list as mastery 30; in the word list
		// test two good counts gave 60.
		Assert.AreEqual(30, Q.GetDataScrollViewUnit()[2]._masterRate);
		// A review play leaves the record list empty.
		Assert.AreEqual(0, H.GetQueryListItemCheckWordDataHistory(CtrlQuestion.StageIdRecordWordDataHistory).Count);
		Assert.IsTrue(H.IsAlreadyPlayBrushUpStage());

		// On the next run inside the cool-down the dialog counts down in mm:ss and Play is refused with a
		// message, unless a free pass is owned.
		Start(dir);
		SelectStage(CtrlQuestion.StageIdCheckWordDataHistory, 0);
		ObjModalSelectOption dialog = GameSystem.GetInstance().ObjModalSelectOption;
		dialog.Open();
		StubHost.RunSeconds(0.5f);
		// Reflection reads the private label; right after the play it counts down from about half
		// an hour, so minutes between 20 and 30 are accepted.
		StringAssert.IsMatch("^(2\\d|30):\\d\\d$", ((TMPro.TMP_Text)Field(dialog, "_buttonStartLabel")).text);
		dialog.OnClickButtonPlay();
		StubHost.RunSeconds(1f);
		ObjMsgBoxExamStageContinue box = ObjMsgBoxExamStageContinue.GetInstance();
		Assert.IsTrue(box.gameObject.activeInHierarchy);
		// The box shows its message at index 2, and no game is started.
		Assert.AreEqual(((string[])Field(box, "_msgTexts"))[2], ((TMPro.TMP_Text)Field(box.ObjMsgBoxBase, "_textMeshText")).text);
		Assert.IsFalse(GameSystem.GetInstance().CtrlGame.activeSelf);
		// A free pass makes the stage playable during the cool-down; it is taken away again before
		// the timing check below.
		CtrlSaveData.GetInstance().SavePurchaseBrushUpStageFreePass(true);
		Assert.IsTrue(Q.IsPlayEnableBrushUpStage());
		CtrlSaveData.GetInstance().SavePurchaseBrushUpStageFreePass(false);
		// Moving the last run back by 30 × 60 = 1800 s ends the cool-down, so the wait left is
		// zero.
		CtrlSaveData.GetInstance().AddSecondLastRunBrushUpStageDateTime(-30 * 60);
		Assert.IsTrue(H.IsEnableDateTimePlayEnableBrushUpStage());
		Assert.AreEqual(TimeSpan.Zero, H.GetDateTimePlayEnableBrushUpStage());
	}

	[Test]
	public void LeavingTheAppSchedulesTheRemindersAndTheReviewUnlockUnlessNoticesAreOff()
	{
		string dir = Start();
		CtrlSaveData.GetInstance().SaveLastRunBrushUpStageDateTime();
		// The last run is placed 600 s (10 minutes) ago, so with the 30-minute cool-down the
		// unlock notice is scheduled about 20 minutes out, which is what the pattern accepts.
		CtrlSaveData.GetInstance().AddSecondLastRunBrushUpStageDateTime(-600);
		string log = QuitLog();
		StringAssert.IsMatch("scheduled #-?\\d+ in 00:(1\\d:\\d\\d|20:00): 单词练习 / 复习模式又可以玩了", log);
		// A reminder is also scheduled 7 days out.
		StringAssert.Contains("in 7.00:00:00", log);

		Start(dir);
		// Option 0 switches notices off, and then leaving the app schedules nothing.
		GameSystem.GetInstance().ObjModalSettingNotice.OnClickButtonNotice(0);
		StringAssert.DoesNotContain("scheduled", QuitLog());
	}

}
