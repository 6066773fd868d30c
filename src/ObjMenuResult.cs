/*
 * Result screen shown after a stage. Open resets the score display and starts the _open coroutine.
 * That coroutine may show an interstitial ad and starts the staggered star animations. After a
 * delay it either submits a ranking score or opens the master-rate gauge. It then counts the score
 * up with DOTween and runs one timed branch: the stage-clear label, particles, sound and speech,
 * or the star-based praise label, sound and speech. Close stops the coroutine and the tween and
 * hides what the stage-clear branch turned on. OnClickButtonNext may show a review dialog once per
 * opening before moving on to the detail screen.
 */
using System;
using UnityEngine;
using DG.Tweening;
using TextFx;
using ParticlePlayground;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using TMPro;
public class ObjMenuResult : ObjMenuBase
{
	//-----------------------------------
	//宣言
	//-----------------------------------
	[SerializeField] private ObjFillingMasterRate _objFillingMasterRate;
	//results==================
	[SerializeField, Header("結果表示までのディレイ")] 	private float _resultDisplayStartDelay;
	[SerializeField, Space(10)] 	private GameObject _resultDisplayStarRoot;
	[SerializeField, Space(10)] 	private TextMeshProUGUI _resultDisplayScoreText;
	[SerializeField, Space(10)] 	private TextMeshProUGUI _resultDisplayHighScoreText;
	[SerializeField, Header("結果表示アニメーション時間")] 	private float _resultDisplayDuration = 1.5f;
	[SerializeField, Header("結果表示アニメーションイージング")] 	private Ease _resultDisplayEaseType = Ease.Linear;
	[SerializeField, Header("星結果までのディレイ")] 	private float _resultStarDelay = 2.0f;
	[SerializeField, Header("星個々のディレイ増分")] 	private float _starDelayAdd = 0.2f;
	[SerializeField, Header("獲得した星の数に応じた褒め文章ラベル")] 	private TextFxTextMeshProUGUI _textRateLabel;
	[SerializeField, Header("獲得した星の数に応じた褒め文章表示までのディレイ")] 	private float _rateStringDelay = 3.0f;
	[SerializeField, Header("獲得した星の数に応じた褒め文章表示からSE再生までのディレイ")] 	private float _rateSeDelay = 1.0f;
	[SerializeField, Header("ステージクリアラベル")] 	private TextFxTextMeshProUGUI _textStageClearLabel;
	[SerializeField, Header("ステージクリア表示までのディレイ")] 	private float _stageClearDelay = 2.0f;
	[SerializeField, Header("ステージクリア表示からSE再生までのディレイ")] 	private float _stageClearSeDelay = 1.0f;
	[SerializeField, Header("SE再生から褒め文章音声再生までのディレイ")] 	private float _rateVoiceDelay = 1.0f;
	[SerializeField] private DOTweenPath _stageClearLabelPath;
	[SerializeField, Header("ステージクリアパーティクル")] 	private PlaygroundParticlesC _objResultStageClearParticle;

	//gaging
	private int _targetPercent;
	/// <summary>
	/// The score currently shown, advanced by the tween through _updateScore.
	/// </summary>
	private int _score;
	private IEnumerator _coroutine;
	//stage clear particle count
	private int _particleCount;

	//すでにビューダイアログ表示済みか
	private bool _alreadyObjMsgBoxReview;

	[SerializeField] private ObjTips _objTips;


	/// <summary>
	/// Counts openings of the screen; Open itself never resets it.
	/// </summary>
	private int resultTime;

	private static ObjMenuResult _instance = null;

	//-----------------------------------
	//取得
	//-----------------------------------
	public static ObjMenuResult GetInstance()
	{
		if(!_instance)
		{
			_instance = GameSystem.GetInstance().ObjMenuResult;
		}

		return _instance;
	}

	private void Start()
	{
		// Keeps the inspector's particle count as the base, because _setupStageClearLabel
		// overwrites particleCount with a scaled value.
		if( _particleCount == 0 )
		{
			_particleCount = _objResultStageClearParticle.particleCount;
		}
	}

	//-----------------------------------
	//処理
	//-----------------------------------
	public override void Open()
	{
		//リザルト画面入場開始
		base.Open();

		//results==================
		_score = 0;
		_resultDisplayScoreText.text = string.Format("{0}",_score);
		// Lets the review dialog appear again on each opening.
		_alreadyObjMsgBoxReview = false;

		//結果反映処理開始
		_coroutine = _open();
		StartCoroutine(_coroutine);
	}

	private IEnumerator _open()
	{
		Debug.LogWarning("Enter the ResultActivity==================");
		// Every third opening shows an interstitial ad and restarts the count. If the ad-free
		// purchase is held, the count is not reset at the third opening.
		resultTime++;
		if(resultTime == 3 && !CtrlSaveData.GetInstance().LoadPurchaseAdDisable())
		{
			resultTime = 0;
			CtrlTTS.GetInstance().Android_OnShowInsertAD("true");
		}

		//アクティビティリザルト
		int currentScore =  CtrlScore.GetInstance().Score;

		int starNum = CtrlScore.GetInstance().StarNum;

		// The stars start their own delayed animations here, so they run alongside the waits
		// below.
		StartStarAnimation(starNum, _resultStarDelay);
		_textRateLabel.gameObject.SetActive(false);
		_textStageClearLabel.gameObject.SetActive(false);

		//結果表示待ち
		yield return(new WaitForSeconds(_resultDisplayStartDelay));
		CtrlQuestion question = CtrlQuestion.GetInstance();
		// Ranking stages hide the gauge, submit the score and then request the refreshed ranking.
		// Other stages show the gauge with the stage's master rate and a label.
		if(CtrlQuestion.GetInstance().IsRankingStage())
		{
			_objFillingMasterRate.gameObject.SetActive(false);
			Debug.LogError("$$$$$$$$$$$$$$$$"+currentScore);
			CtrlRankingBackend.GetInstance().SendRanking(currentScore);
			CtrlRankingBackend.GetInstance().RequestRanking();
		}
		else
		{
			_targetPercent = question.GetStagePlayInfoStageMasterRate ();
			_objFillingMasterRate.gameObject.SetActive(true);
			//合格点まで
			string stageName = CtrlQuestion.GetInstance().GetCategoryAndStageLabel();
			// Brush-up stages show only the stage label rather than the category and stage.
			if(CtrlQuestion.GetInstance().IsBrushUpStage())
			{
				stageName = CtrlQuestion.GetInstance().GetStageLabel();
			}
			_objFillingMasterRate.Open(_targetPercent, stageName);			
		}
		//results==================
		_resultDisplayHighScoreText.text = string.Format("{0}", CtrlScore.GetInstance().HighScore);
		// Counts the displayed score from 0 to currentScore while the coroutine carries on, and
		// the coroutine does not wait for it. SetTarget(this) lets Close kill the tween.
		DOTween.To(
				   () => _score,
				   value => _updateScore(value),
				   currentScore,
				   _resultDisplayDuration
		).SetTarget(this).SetEase(_resultDisplayEaseType).OnComplete(_completeUpdateScore);


		// The waits run in sequence, so with the default values speech starts 4 seconds after the
		// count-up begins in the stage-clear branch, and 5 seconds after in the rating branch.
		if (CtrlScore.GetInstance().OpenNextStage) {
			yield return (new WaitForSeconds (_stageClearDelay));
			_setupStageClearLabel ();
			yield return (new WaitForSeconds (_stageClearSeDelay));
			CtrlSound.GetInstance ().PlayStageClear ();
			yield return (new WaitForSeconds (_rateVoiceDelay));
			// Speaks the label's text as it stands.
			string message = _textStageClearLabel.text;
			CtrlTTS.GetInstance().Play(message,false,false,false);
		} else {
			//SE と 音声
			yield return (new WaitForSeconds (_rateStringDelay));
			_setupRateLabel (starNum);
			yield return (new WaitForSeconds (_rateSeDelay));
			// Plays the reward sound for the number of stars earned.
			CtrlSound.GetInstance().PlayReward(starNum, 0f);
			yield return (new WaitForSeconds (_rateVoiceDelay));
			string message = CtrlScore.GetInstance().GetRateString(starNum);
			CtrlTTS.GetInstance().Play(message,false,false,false);
		}
	}

	public override void Close()
	{
		//リザルト画面退場開始
		base.Close();
		// Stops the sequence and the score count-up so no sound, speech or label fires after
		// leaving the screen.
		StopAllCoroutines();
		// Killing the tween by its target also stops _updateScore from playing ticks.
		DOTween.Kill(this);
		if(_objTips.gameObject.activeSelf)
		{
			_objTips.Close();
		}

		// Only the stage-clear branch turns the particles on, so only that case turns them off
		// here.
		if( CtrlScore.GetInstance().OpenNextStage )
		{
			_objResultStageClearParticle.gameObject.SetActive( false );
			_objResultStageClearParticle.Emit( false );
		}
	}

	//--------------------------------------------------------------
	// 結果反映系
	//--------------------------------------------------------------

	private int _updateScore(int value)
	{
		//サウンドはスコアカウントアップ中のみ
		if (0 < value && value != _score) {
			// Ticks only while the count is actually changing and above zero.
			CtrlSound.GetInstance ().PlayScore ();
		}
		_score = value;
		_resultDisplayScoreText.text = string.Format("{0}", _score);
		
		return _score;
	}

	private void _completeUpdateScore()
	{
	}

	/// <summary>
	/// Stars are taken in child order, inactive ones included, and the first starNum play as
	/// earned. The delay grows by _starDelayAdd for each star. With starNum 2, three stars, a delay
	/// of 2.0 and a step of 0.2, this gives (2.0, earned), (2.2, earned) and (2.4, not earned). A
	/// starNum of 0 marks all stars as not earned.
	/// </summary>
	private void StartStarAnimation(int starNum, float delay)
	{
		var objStars = _resultDisplayStarRoot.GetComponentsInChildren<ObjStar>(true);

		var star_no = 1;
		var normal = star_no <= starNum;
		foreach (var star in objStars) {
			star.StartAnim (delay, normal);
			star_no++;

			if (star_no > starNum) {
				normal = false;
			}

			delay += _starDelayAdd;


		}
	}

	//ゲームスタートクリア
	//-----------------------------------
	public void OnClickButtonNext()
	{
		// The review dialog needs all four conditions and is shown at most once per opening. That
		// click does not change menu, so the next click goes to the detail screen.
		if(CtrlScore.GetInstance().OpenNextStage
		 && CtrlQuestion.GetInstance().IsExamStage()
		 && !_alreadyObjMsgBoxReview
		 && CtrlReview.GetInstance().IsReviewRequest())
		{
			ObjMsgBoxReview.GetInstance().Open();
			_alreadyObjMsgBoxReview = true;
		}
		else
		{
			CtrlMenu.GetInstance().ChangeMenu(this,ObjMenuResultDetail.GetInstance(),false);
		}
	}

	//--------------------------------------------------------------
	// Unityイベント系
	//--------------------------------------------------------------
	//オープンしたとき
	protected override void OnEnable()
	{
		base.OnEnable();
		//待機リセット
		_textRateLabel.AnimationManager.ResetAnimation();
		_textStageClearLabel.AnimationManager.ResetAnimation();
		//各種ボタンアニメ
		StartAnimButtons();
	}

	protected void OnDisable()
	{
		_textRateLabel.AnimationManager.ResetAnimation();
		_textStageClearLabel.AnimationManager.ResetAnimation();
	}

	//-----------------------------------
	private void _setupRateLabel(int starNum)
	{
		_textRateLabel.gameObject.SetActive(true);
		// The same rate string is later spoken in _open.
		_textRateLabel.text = CtrlScore.GetInstance().GetRateString(starNum);
		_textRateLabel.AnimationManager.PlayAnimation(0f, 0);
	}

	private void _setupStageClearLabel()
	{
		_textStageClearLabel.gameObject.SetActive(true);
		_textStageClearLabel.AnimationManager.PlayAnimation(0f, 0);

		//ステージクリアパーティクル
		_objResultStageClearParticle.gameObject.SetActive( true );
		// Scales the base count by the visual level and truncates the result, so a base of 100
		// with a rate of 0.5 gives 50.
		_objResultStageClearParticle.particleCount = ( int )( _particleCount * CtrlScreen.GetInstance().VisualLevelParticleCountRate );
		_objResultStageClearParticle.Emit(true);
		// Replays the label's path animation from its start.
		_stageClearLabelPath.DORestart(false);
	}

	//DOTweenから呼ばれる（コンポーネント取れないのでメソッドで設定）
	public void OnCompleteStageClearLabel()
	{
		// Turns the particles off in the same way Close does.
		_objResultStageClearParticle.gameObject.SetActive( false );
		_objResultStageClearParticle.Emit(false);
	}
}
