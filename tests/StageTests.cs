using NUnit.Framework;
using UnityEngine;
using UnityEngine.EventSystems;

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

	/// <summary>Starts stage 1 of the category as the stage dialog does, taps the right word (or letter) as it shows until the results open.</summary>
	private CtrlQuestion Play(bool writing)
	{
		GameSystem.GetInstance().Mode = writing ? GameSystem.EMode.Writing : GameSystem.EMode.Reading;
		CtrlQuestion q = CtrlQuestion.GetInstance();
		q.CurrentCategoryId = writing ? 50000 : 0;
		q.CurrentStageId = 1;
		CtrlMenu.GetInstance().ChangeMenuToGame(ObjMenuTitle.GetInstance());
		Assert.IsTrue(StubHost.RunUntil(() => {
			foreach (ObjWordJp w in GameSystem.GetInstance().CtrlGame.GetComponentsInChildren<ObjWordJp>(false)) {
				if (w.name != "_prefab" && (writing || w.IsCorrect())) { w.OnPointerClick(new PointerEventData(null)); break; }
			}
			StubHost.RunSeconds(0.5f);
			return ObjMenuResult.GetInstance().gameObject.activeSelf;
		}, 200f));
		return q;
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
	public void ThreeStarsOpenTheNextStage()
	{
		Boot();
		CtrlQuestion q = CtrlQuestion.GetInstance();
		CtrlScore score = CtrlScore.GetInstance();
		Assert.AreEqual(new[] { 1, 2, 3 }, new[] { score.GetStarNum(0), score.GetStarNum(1500), score.GetStarNum(3000) });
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
	public void ExamRankingAndSlowModeAreOncePerDayWithoutAPass()
	{
		Boot();
		CtrlQuestion q = CtrlQuestion.GetInstance();
		CtrlSaveData save = CtrlSaveData.GetInstance();
		Assert.IsTrue(q.IsPlayEnableExamStage(4));
		save.SaveLastRunExamStageDateTime();
		Assert.IsFalse(q.IsPlayEnableExamStage(4));

		q.SetRankingStageId();
		Assert.IsTrue(q.IsPlayEnableRankingStage());
		save.SaveLastRunRankingStageDateTime();
		Assert.IsFalse(q.IsPlayEnableRankingStage());

		Assert.IsTrue(CtrlWordSpeed.GetInstance().IsChangeWordSpeed());
		save.SaveLastChangeWordSpeedDateTime();
		Assert.IsFalse(CtrlWordSpeed.GetInstance().IsChangeWordSpeed());
	}

	[Test]
	public void TutorialPlaysItsFourStepsAndSavesItsClear()
	{
		World.StartGame(World.NewDataDir());
		Assert.IsTrue(StubHost.RunUntil(() => StubHost.FindLive<ObjMenuTitle>() != null, 20f));
		ObjMenuTitle.GetInstance().OnClickButtonPractice(); // signs in first
		StubHost.RunSeconds(1f);
		ObjMenuTitle.GetInstance().OnClickButtonPractice();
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
}
