using System;
using System.Reflection;
using NUnit.Framework;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StageTests
{
	/// <summary>The game started from the splash on a data folder (a fresh one unless given), past its load, tutorial cleared.</summary>
	private string Boot(string dir = null)
	{
		dir = dir ?? World.NewDataDir();
		World.StartGame(dir);
		StubHost.RunSeconds(3f);
		CtrlSaveData.GetInstance().SaveClearTutorial(true);
		return dir;
	}

	/// <summary>Starts stage 1 of the category (the mode's first, unless given) as the stage dialog does, taps the right word (or letter) as it shows until the results open.</summary>
	private CtrlQuestion Play(bool writing, int category = -1)
	{
		GameSystem.GetInstance().Mode = writing ? GameSystem.EMode.Writing : GameSystem.EMode.Reading;
		CtrlQuestion q = CtrlQuestion.GetInstance();
		q.CurrentCategoryId = category >= 0 ? category : writing ? 50000 : 0;
		q.CurrentStageId = 1;
		CtrlMenu.GetInstance().ChangeMenuToGame(ObjMenuTitle.GetInstance());
		Assert.IsTrue(TapUntil(ResultsShown, 200f));
		return q;
	}

	private static bool ResultsShown() { return ObjMenuResult.GetInstance().gameObject.activeSelf; }
	private static object Get(object o, string field) { return o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o); }
	private static string Text(object o, string field) { return ((TMP_Text)Get(o, field)).text; }

	private static CtrlQuestion.WordResultRating[] Ratings(EnhancedUI.SmallList<CtrlQuestion.DataScrollViewUnit> list)
	{
		CtrlQuestion.WordResultRating[] r = new CtrlQuestion.WordResultRating[list.Count];
		for (int i = 0; i < r.Length; i++) r[i] = list[i]._resultRating;
		return r;
	}

	/// <summary>Taps a right word in play (any letter, in writing) or a wrong one: the first shown, or all; false when none shows.</summary>
	private static bool TapWord(bool right, bool all = false)
	{
		bool any = false;
		foreach (ObjWordJp w in GameSystem.GetInstance().CtrlGame.GetComponentsInChildren<ObjWordJp>(false)) {
			if (w.name != "_prefab" && (GameSystem.GetInstance().IsModeWriting() || w.IsCorrect() == right)) {
				w.OnPointerClick(new PointerEventData(null));
				any = true;
				if (!all) break;
			}
		}
		return any;
	}

	/// <summary>Taps a right word (or every lane's) each half second until done.</summary>
	private static bool TapUntil(Func<bool> done, float seconds, bool all = false)
	{
		return StubHost.RunUntil(() => { TapWord(true, all); StubHost.RunSeconds(0.5f); return done(); }, seconds);
	}

	/// <summary>The stage list's button for that stage of category 0 (reading), as the engine delivers it.</summary>
	private static void ChooseStage(int stageIndex)
	{
		GameSystem.GetInstance().Mode = GameSystem.EMode.Reading;
		CtrlQuestion.GetInstance().CurrentCategoryId = 0;
		ObjMenuPractice.GetInstance().gameObject.SendMessage("ChangeNext", stageIndex);
	}

	/// <summary>That stage's dialog, then its Play; true once the game shows.</summary>
	private static bool StartFromDialog(int stageIndex)
	{
		ChooseStage(stageIndex);
		return PressPlay();
	}

	/// <summary>Play in the open dialog: the once-a-day box opens instead of the game.</summary>
	private static void PlayIsRefusedForTheDay()
	{
		ObjModalSelectOption.GetInstance().OnClickButtonPlay();
		StubHost.RunSeconds(1f);
		Assert.IsTrue(ObjMsgBoxExamStageContinue.GetInstance().gameObject.activeInHierarchy);
		Assert.IsFalse(GameSystem.GetInstance().CtrlGame.activeSelf);
	}

	private static bool PressPlay()
	{
		StubHost.RunSeconds(1.1f); // the dialog takes no second tap within a second
		ObjModalSelectOption.GetInstance().OnClickButtonPlay();
		return StubHost.RunUntil(() => GameSystem.GetInstance().CtrlGame.activeSelf, 10f);
	}

	[Test]
	public void ReadingStagePlaysToResultsAndItsRecordOutlivesARestart()
	{
		string dir = Boot();
		CtrlQuestion q = Play(false);
		int score = CtrlScore.GetInstance().Score;
		Assert.Greater(score, 0);
		Assert.AreEqual(score, q.CurrentStagePlayInfo._highScore);
		Assert.AreEqual(score, q.CurrentStagePlayInfo._scoreHistory[0]);

		Boot(dir);
		q = CtrlQuestion.GetInstance();
		q.CurrentCategoryId = 0;
		q.CurrentStageId = 1;
		Assert.AreEqual(score, q.CurrentStagePlayInfo._highScore);
	}

	[Test]
	public void WritingStageSetsTheAverageWordLengthAndPlaysToResults()
	{
		Boot();
		Play(true);
		// Stage 50001 has morb, fendy, glart, huvo.
		Assert.That(CtrlWritingMode.GetInstance().StageAveCharNum, Is.InRange(4, 5));
		Assert.Greater(CtrlScore.GetInstance().Score, 0);
	}

	[Test]
	public void AReadingStageStartedInWritingModePlaysAndRecordsItsWritingStage()
	{
		Boot();
		CtrlQuestion q = Play(true, 0);
		Assert.AreEqual(50001, q.CurrentStageId);
		Assert.AreEqual(50001, q.CurrentStagePlayInfo._stageId);
		Assert.AreEqual(CtrlScore.GetInstance().Score, q.CurrentStagePlayInfo._highScore);
		q.CurrentCategoryId = 0;
		q.CurrentStageId = 1;
		Assert.AreEqual(0, q.CurrentStagePlayInfo._highScore);
	}

	[Test]
	public void ThreeStarsOpenTheNextStage()
	{
		Boot();
		CtrlQuestion q = CtrlQuestion.GetInstance();
		CtrlScore score = CtrlScore.GetInstance();
		q.CurrentCategoryId = 0;
		q.CurrentStageId = 1;
		Assert.IsTrue(q.CheckLockStage(2));
		score.Reset();
		score.AddScore(3000);
		score.CalcGetStarAndNextStageOpen();
		Assert.IsTrue(score.OpenNextStage);
		Assert.IsFalse(q.CheckLockStage(2));
	}

	[Test]
	public void AParticleEmittedAfterTheComboResetTakesTheFirstLevelsRate()
	{
		Boot();
		CtrlCombo combo = CtrlCombo.GetInstance();
		combo.UpdateCombo(0);
		float first = combo.GetParticleNumRate();
		combo.Reset(); // the stage's end or a wrong letter, before a right answer's particle emits
		Assert.AreEqual(first, combo.GetParticleNumRate());
	}

	/// <summary>A fresh game's Play on the title: it signs in first, then the tutorial starts.</summary>
	private static void StartTutorial()
	{
		World.StartGame(World.NewDataDir());
		Assert.IsTrue(StubHost.RunUntil(() => StubHost.FindLive<ObjMenuTitle>() != null, 20f));
		ObjMenuTitle.GetInstance().OnClickButtonPractice();
		StubHost.RunSeconds(1f);
		ObjMenuTitle.GetInstance().OnClickButtonPractice();
	}

	[Test]
	public void EndingTheTutorialFromThePauseWhileOneLanePlaysOpensTheResults()
	{
		StartTutorial();
		Assert.IsTrue(StubHost.RunUntil(() => GameSystem.GetInstance().CtrlGame.activeSelf, 10f));
		GameSystem.GetInstance().CtrlGameUi.OnClickButtonPause();
		StubHost.RunSeconds(1f);
		ObjModalPause.GetInstance().OnClickButtonEnd();
		Assert.IsTrue(StubHost.RunUntil(ResultsShown, 10f));
	}

	[Test]
	public void TutorialPlaysItsFourStepsAndSavesItsClear()
	{
		StartTutorial();
		// Each hint is closed with its button; every lane's right word (every letter, in writing) is tapped at
		// once. Step 1 needs both lanes answered fast enough for a combo: a tutorial lane gets no next word.
		Assert.IsTrue(StubHost.RunUntil(() => {
			if (ObjMsgBoxInTutorial.GetInstance().gameObject.activeSelf) ObjMsgBoxInTutorial.GetInstance().Close();
			foreach (ObjWordJp w in GameSystem.GetInstance().CtrlGame.GetComponentsInChildren<ObjWordJp>(false)) {
				if (w.name != "_prefab" && (GameSystem.GetInstance().Mode == GameSystem.EMode.Writing || w.IsCorrect())) w.OnPointerClick(new PointerEventData(null));
			}
			StubHost.RunSeconds(0.25f);
			return CtrlSaveData.GetInstance().LoadClearTutorial();
		}, 90f));
		StubHost.RunSeconds(1f);
		Assert.IsTrue(ObjMenuTitle.GetInstance().gameObject.activeSelf);
		Assert.IsFalse(GameSystem.GetInstance().CtrlGame.activeSelf);
	}

	[Test]
	public void TheStageDialogShowsAPlayedStagesBestScoreAndNoneForAStageNeverPlayed()
	{
		Boot();
		Assert.IsTrue(StartFromDialog(0));
		Assert.IsTrue(TapUntil(ResultsShown, 200f));
		ObjModalSelectOption dialog = ObjModalSelectOption.GetInstance();
		object[] shows = { dialog, Get(dialog, "_objFillingMasterRate") }; // the dialog and its gauge
		ChooseStage(0);
		foreach (object o in shows) {
			Assert.AreEqual(CtrlScore.GetInstance().Score.ToString(), Text(o, "_bestScoreValueLabel"));
			Assert.IsTrue(((Component)Get(o, "_bestScoreValueLabel")).gameObject.activeInHierarchy);
		}
		StubHost.RunSeconds(1.1f);
		ChooseStage(1);
		foreach (object o in shows) {
			Assert.IsFalse(((Component)Get(o, "_bestScoreValueLabel")).gameObject.activeInHierarchy);
			Assert.IsFalse(((Component)Get(o, "_lastPlayValueLabel")).gameObject.activeInHierarchy);
		}
	}

	[Test]
	public void ExamEndsAtTheFirstFallenWordAndASecondStartThatDayIsRefused()
	{
		Boot();
		Assert.IsTrue(StartFromDialog(4));
		((Button[])Get(ObjMsgBoxInGame.GetInstance().ObjMsgBoxBase, "_buttons"))[0].onClick.Invoke(); // the first-play notice
		float start = Time.time;
		Assert.IsTrue(TapUntil(() => CtrlScore.GetInstance().Score > 0, 20f));
		Assert.IsTrue(StubHost.RunUntil(ResultsShown, 30f));
		Assert.Less(Time.time - start, 30f);
		CtrlQuestion q = CtrlQuestion.GetInstance();
		Assert.AreEqual(4, q.CurrentStageId);
		Assert.AreEqual(CtrlScore.GetInstance().Score, q.CurrentStagePlayInfo._highScore);
		Assert.AreEqual(4, CtrlSaveData.GetInstance().LoadLastRunExamStageId());

		ChooseStage(4);
		PlayIsRefusedForTheDay();
	}

	[Test]
	public void SlowModeChosenInTheStageDialogSlowsTheFallAndIsOfferedOncePerDay()
	{
		Boot();
		ChooseStage(0);
		ObjMsgBoxSlowMode box = ObjMsgBoxSlowMode.GetInstance();
		ObjModalSelectOption.GetInstance().OnClickSlowMode();
		Assert.IsTrue(((Component)Get(box, "_toggleGroup")).gameObject.activeSelf);
		box.OnClickToggleWordSpeed(4);
		box.Close();
		Assert.AreEqual(1.5f, CtrlSaveData.GetInstance().LoadWordSpeed());
		StubHost.RunSeconds(1.1f);
		ObjModalSelectOption.GetInstance().OnClickSlowMode();
		Assert.IsFalse(((Component)Get(box, "_toggleGroup")).gameObject.activeSelf);
		Assert.IsTrue(((GameObject)Get(box, "_objMenuButtonMsgBoxBuyTicket")).activeSelf);
		box.Close();

		// Untouched, the first word lands after the 4 s countdown and its fall of (2 + 5 + 1.5 s) x 1.5.
		Assert.IsTrue(PressPlay());
		float start = Time.time;
		Assert.IsTrue(StubHost.RunUntil(() => GameSystem.GetInstance().CtrlInputArea(0).State == CtrlInputArea.EState.Failure, 30f));
		Assert.That(Time.time - start, Is.InRange(4f + 8.5f * 1.5f, 4f + 8.5f * 1.5f + 1f));
	}

	[Test]
	public void PauseRightAfterAnAnswerHoldsTheClockAndEveryWordContinueRunsThemAndEndSavesThePlay()
	{
		Boot();
		Assert.IsTrue(StartFromDialog(0));
		CtrlInputArea lane = GameSystem.GetInstance().CtrlInputArea(0);
		Assert.IsTrue(StubHost.RunUntil(() => lane.State == CtrlInputArea.EState.Wait, 15f));
		Assert.IsTrue(TapWord(true));
		// Paused before the next question comes in: nothing enters, falls or lands, and no time goes.
		GameSystem.GetInstance().CtrlGameUi.OnClickButtonPause();
		StubHost.Step(); // the tap's effect takes the tapped word's place
		CtrlTimer timer = CtrlTimer.GetInstance();
		float rate = timer.GetGameTimeProgressRate();
		Transform[] shown = GameSystem.GetInstance().CtrlGame.GetComponentsInChildren<Transform>(false);
		Vector3[] at = Array.ConvertAll(shown, t => t.position);
		StubHost.RunSeconds(10f);
		Assert.IsTrue(CtrlPause.GetInstance().Pausing);
		Assert.AreEqual(rate, timer.GetGameTimeProgressRate());
		Assert.AreEqual(shown, GameSystem.GetInstance().CtrlGame.GetComponentsInChildren<Transform>(false));
		Assert.AreEqual(at, Array.ConvertAll(shown, t => t.position));
		ObjModalPause.GetInstance().OnClickButtonContinue();
		// Then the game goes on: the clock runs and the next answer scores.
		int score = CtrlScore.GetInstance().Score;
		Assert.IsTrue(TapUntil(() => CtrlScore.GetInstance().Score > score, 10f));
		Assert.IsFalse(ObjModalPause.GetInstance().gameObject.activeSelf);
		Assert.Greater(timer.GetGameTimeProgressRate(), rate);

		GameSystem.GetInstance().CtrlGameUi.OnClickButtonPause();
		StubHost.RunSeconds(1f);
		ObjModalPause.GetInstance().OnClickButtonEnd();
		Assert.IsTrue(StubHost.RunUntil(ResultsShown, 10f));
		Assert.IsFalse(CtrlPause.GetInstance().Pausing);
		Assert.IsFalse(GameSystem.GetInstance().CtrlGame.activeSelf);
		Assert.AreEqual(1, CtrlQuestion.GetInstance().CurrentStagePlayInfo._playCount);
	}

	[Test]
	public void AStageEndedFromThePauseAtOnceStopsTheMoonsRiseThatItsStartBegan()
	{
		Boot();
		Assert.IsTrue(StartFromDialog(0));
		GameSystem.GetInstance().CtrlGameUi.OnClickButtonPause();
		StubHost.Step();
		ObjModalPause.GetInstance().OnClickButtonEnd();
		Assert.IsTrue(StubHost.RunUntil(ResultsShown, 10f));
		StubHost.RunSeconds(0.5f);
		Vector3 moon = ObjMoon.GetInstance().transform.position;
		StubHost.RunSeconds(1f);
		Assert.AreEqual(moon, ObjMoon.GetInstance().transform.position);
	}

	[Test]
	public void RankingRoundSendsItsScoreAndTheBoardShowsTheRankAndTheTopListWhoseOwnRowTakesANewName()
	{
		World.NewProcess(true); // signs in at the title
		Boot();
		Assert.IsTrue(StubHost.RunUntil(() => CtrlTTS.GetInstance().GetPlayerId != 0, 10f));
		ObjMenuRanking board = ObjMenuRanking.GetInstance();
		ObjMenuTitle.GetInstance().OnClickButtonRanking();
		Assert.IsTrue(StubHost.RunUntil(() => board.gameObject.activeSelf && CtrlRankingBackend.GetInstance().IsRequestRanking(), 10f));
		StubHost.RunSeconds(1f);
		Assert.IsFalse(((Component)Get(board, "_loadingText")).gameObject.activeSelf);
		Assert.IsTrue(((Component)Get(board, "_noDataText")).gameObject.activeSelf); // not on the board yet

		// Both lanes answered fast until the timer ends the round.
		board.ChangeNext();
		Assert.IsTrue(PressPlay());
		Assert.IsTrue(TapUntil(ResultsShown, 200f, true));
		int score = CtrlScore.GetInstance().Score;
		Assert.Greater(score, 0);
		StubHost.RunSeconds(3f);
		ObjMenuResult.GetInstance().OnClickButtonNext();
		StubHost.RunSeconds(2f);
		ObjMenuResultDetail.GetInstance().OnClickButtonHome();
		Assert.IsTrue(StubHost.RunUntil(() => ObjMenuTitle.GetInstance().gameObject.activeSelf, 10f));
		StubHost.RunSeconds(1f);

		ObjMenuTitle.GetInstance().OnClickButtonRanking();
		Assert.IsTrue(StubHost.RunUntil(() => board.gameObject.activeSelf && Text(board, "_resultDisplayRankText") == "1", 10f));
		board.OnClickRanking();
		StubHost.RunSeconds(2f);
		ObjMenuRankingList list = ObjMenuRankingList.GetInstance();
		Assert.AreEqual("1", Text(list, "textRankNew"));
		StringAssert.IsMatch("^ +1 +" + score + "$", Text(list, "text0New"));
		// One cell a row of the top list; the player's own row takes a new name.
		ObjMenuRankingListCell[] cells = Array.FindAll(list.GetComponentsInChildren<ObjMenuRankingListCell>(false), c => c.gameObject.activeInHierarchy);
		Assert.AreEqual(1, cells.Length);
		Assert.AreEqual(score.ToString("0,0"), Text(cells[0], "_scoreText"));
		Assert.IsTrue(((Button)Get(cells[0], "_buttonNameEdit")).interactable); // mine
		cells[0].OnClickNameEdit();
		StubHost.RunSeconds(1f);
		ObjMsgBoxEditRankingName edit = ObjMsgBoxEditRankingName.GetInstance();
		((TMP_InputField)Get(edit, "_inputField")).text = "Mika";
		((Button[])Get(edit.ObjMsgBoxBase, "_buttons"))[1].OnPointerClick(new PointerEventData(null));
		StubHost.RunSeconds(1f);
		Assert.AreEqual("Mika", Text(cells[0], "_nameText"));
		Assert.AreEqual("Mika", CtrlSaveData.GetInstance().LoadLeadersName());

		board.ChangeNext(); // once a day without a pass
		StubHost.RunSeconds(1.1f);
		PlayIsRefusedForTheDay();
	}

	[Test]
	public void ResultsCountUpTheScoreAndTheDetailListsEachAnswerWithItsRatingAndChartsTheScoresTillHome()
	{
		Boot();
		Assert.IsTrue(StartFromDialog(0));
		Func<int, CtrlInputArea.EState> lane = i => GameSystem.GetInstance().CtrlInputArea(i).State;
		Func<CtrlInputArea.EState, bool> both = st => lane(0) == st && lane(1) == st;
		Assert.IsTrue(StubHost.RunUntil(() => TapWord(false) && (lane(0) == CtrlInputArea.EState.Entered || lane(1) == CtrlInputArea.EState.Entered), 20f));
		// Twice both lanes' right words at once: the one retried is Bad, the second of a pair Good.
		for (int i = 0; i < 2; i++) {
			Assert.IsTrue(StubHost.RunUntil(() => both(CtrlInputArea.EState.Wait), 20f));
			TapWord(true, true);
		}
		GameSystem.GetInstance().CtrlGameUi.OnClickButtonPause();
		StubHost.RunSeconds(1f);
		ObjModalPause.GetInstance().OnClickButtonEnd();
		Assert.IsTrue(StubHost.RunUntil(ResultsShown, 10f));
		StubHost.RunSeconds(6f);
		ObjMenuResult result = ObjMenuResult.GetInstance();
		CtrlScore score = CtrlScore.GetInstance();
		Assert.AreEqual(score.Score.ToString(), Text(result, "_resultDisplayScoreText"));
		Assert.AreEqual(score.HighScore.ToString(), Text(result, "_resultDisplayHighScoreText"));
		Assert.AreEqual(score.GetRateString(score.StarNum), Text(result, "_textRateLabel"));

		result.OnClickButtonNext();
		Assert.IsTrue(StubHost.RunUntil(() => ObjMenuResultDetail.GetInstance().GetComponentsInChildren<ObjMenuViewUnitsCell>(false).Length == 4, 10f));
		CtrlQuestion.WordResultRating[] ratings = Ratings(CtrlQuestion.GetInstance().ViewDatas);
		Assert.AreEqual(4, ratings.Length);
		CollectionAssert.Contains(ratings, CtrlQuestion.WordResultRating.kBad);
		CollectionAssert.Contains(ratings, CtrlQuestion.WordResultRating.kGood);
		Assert.IsNotEmpty(CtrlChart.GetInstance().GetComponentsInChildren<TMP_Text>(false)); // the chart's scores
		CtrlSaveData.GetInstance().SaveWordSpeed(1.25f);
		ObjMenuResultDetail.GetInstance().OnClickButtonHome();
		Assert.IsTrue(StubHost.RunUntil(() => ObjMenuTitle.GetInstance().gameObject.activeSelf, 10f));
		Assert.AreEqual(1f, CtrlSaveData.GetInstance().LoadWordSpeed());
		Assert.IsEmpty(CtrlChart.GetInstance().GetComponentsInChildren<TMP_Text>(false));
	}

	/// <summary>An answer as CtrlInputArea gives it: the time since the last right answer (the combo clock), plus 10 s a wrong tap.</summary>
	private static void Answer(int word, float seconds)
	{
		CtrlQuestion.GetInstance().AddTryWordHistory(seconds, CtrlQuestion.GetInstance().CurrentStageId, word, false, false, 0, 1f);
	}

	[Test]
	public void AnswersRateGoodUnderASecondAndNormalUnderTenBothTimesTheWordSpeed()
	{
		Boot();
		CtrlQuestion q = CtrlQuestion.GetInstance();
		q.CurrentCategoryId = 0;
		q.CurrentStageId = 1;
		q.InitStageData();
		Answer(0, 1.4f); // the first answer of a play is given 0.5 s
		foreach (float t in new[] { 0.99f, 1f, 9.99f, 10f }) Answer(1, t);
		CtrlSaveData.GetInstance().SaveWordSpeed(1.5f);
		foreach (float t in new[] { 1.49f, 14.99f, 15f }) Answer(2, t);
		var G = CtrlQuestion.WordResultRating.kGood; var N = CtrlQuestion.WordResultRating.kNormal; var B = CtrlQuestion.WordResultRating.kBad;
		CollectionAssert.AreEqual(new[] { G, G, N, N, B, G, N, B }, Ratings(q.GetResultDataScrollViewUnit()));
	}

	[Test]
	public void MasteryIsThirtyAGoodTenANormalLessTenABadPerWordAndAveragesIntoStageExamAndCategory()
	{
		Boot();
		CtrlQuestion q = CtrlQuestion.GetInstance();
		q.CurrentCategoryId = 0;
		q.CurrentStageId = 1;
		q.InitStageData();
		Answer(0, 20f); // Bad, whatever the handicap
		foreach (float t in new[] { 0f, 0f, 0f, 0f }) Answer(0, t);
		foreach (float t in new[] { 0f, 5f, 20f, 20f }) Answer(1, t);
		Answer(2, 20f);
		Answer(3, 5f);
		q.CopyStagePlayInfoWordDataNormalStageAndExamStage();
		q.UpdateStagePlayInfoStageMasterRate();
		q.UpdateStagePlayInfoStageMasterRateRefNormalStagesOrExamStage();
		CollectionAssert.AreEqual(new[] { 100, 20, 0, 10 }, Array.ConvertAll(new[] { 0, 1, 2, 3 }, i => q.GetStagePlayInfoWordMasterRate(q.CurrentStagePlayInfo, i)));
		Assert.AreEqual(130 / 25, q.GetStagePlayInfoStageMasterRate(1));
		Assert.AreEqual(130 / 100, q.GetStagePlayInfoStageMasterRate(4));
		Assert.AreEqual(1, q.GetCategoryTotalMasterRate(0)); // (5 + 1) / 10 stages, rounded up
	}
}
