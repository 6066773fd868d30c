/*
 * Shows the player's own ranking position once the ranking backend is ready. Open resets the rank
 * counters, switches the game mode and starts the _open coroutine. That coroutine polls
 * CtrlRankingBackend once per frame through three stages in a fixed order: Firebase start-up, the
 * ranking request and the building of the ranking data. A current rank of zero shows the no-data
 * label. Any other rank is counted up on screen by a DOTween tween that calls _updateRank on each
 * step. Close stops both the coroutine and the tween.
 */
using UnityEngine;
using DG.Tweening;
using TextFx;
using System.Collections;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;

public class ObjMenuRanking : ObjMenuBase
{
	//-----------------------------------
	//宣言
	//-----------------------------------
	//results==================
	[SerializeField, Header("ランキングNo dataラベル")] 	private TextFxTextMeshProUGUI _noDataText;
	[SerializeField, Header("ランキングローディングラベル")] 	private TextFxTextMeshProUGUI _loadingText;
	[SerializeField, Header("ランキング表示＆アニメーションラベル")] 	private TMPro.TextMeshProUGUI _resultDisplayRankText;
	/// <summary>
	/// The rank currently on screen; the tween reads and advances it until it reaches _currentRank,
	/// the rank read from the backend.
	/// </summary>
	private int _rank;
	private int _currentRank;
	[SerializeField, Header("結果表示アニメーション時間")] 	private float _resultDisplayDuration = 1.5f;
	[SerializeField, Header("結果表示アニメーションイージング")] 	private Ease _resultDisplayEaseType = Ease.Linear;

	private static ObjMenuRanking _instance = null;

	//-----------------------------------
	//取得
	//-----------------------------------
	public static ObjMenuRanking GetInstance()
	{
		// Unity's object truth test is false for a destroyed component too, so the cached
		// reference is fetched again from GameSystem in that case.
		if(!_instance)
		{
			_instance = GameSystem.GetInstance().ObjMenuRanking;
		}

		return _instance;
	}

	//-----------------------------------
	//処理
	//-----------------------------------
	public override void Open()
	{
		//リザルト画面入場開始
		base.Open();

		//リザルトフェイズ開始
		GameSystem.GetInstance().Mode = GameSystem.EMode.Reading;

		//results==================
		_rank        = 0;
		// Both are reset so that every opening counts up from zero again.
		_currentRank = 0;

		//結果取得待ちコルーチンスタート
		StartCoroutine(_open());
	}

	/// <summary>
	/// Each backend stage is started before its wait loop and polled once per frame, so the three
	/// stages run strictly one after another.
	/// </summary>
	private IEnumerator _open()
	{
		//ラベル表示切り替え
		_noDataText.gameObject.SetActive(false);
		_loadingText.gameObject.SetActive(true);

		//Firebase初期化完了を待つ
		while(!CtrlRankingBackend.GetInstance().IsInitializeFirebase())
		{
			yield return null;
		}

		//リクエスト完了待ち
		CtrlRankingBackend.GetInstance().RequestRanking();
		while(!CtrlRankingBackend.GetInstance().IsRequestRanking())
		{
			yield return null;
		}

		//データ作成待ち
		CtrlRankingBackend.GetInstance().CreateRankingData();
		while(!CtrlRankingBackend.GetInstance().IsCreateDataRanking())
		{
			yield return null;
		}

		//ラベル表示切り替え
		_loadingText.gameObject.SetActive(false);

		// A rank of zero is taken to mean the player has no ranking entry.
		_currentRank = (int)CtrlRankingBackend.GetInstance().GetCurrentRank();
		if(_currentRank == 0)
		{
			//結果なし
			_noDataText.gameObject.SetActive(true);
		}
		else
		{
			_resultDisplayRankText.gameObject.SetActive(true);
			// Shows the starting value 0 before the first tween step.
			_resultDisplayRankText.text = string.Format("{0}",_rank);
			// Counts _rank from 0 up to _currentRank over _resultDisplayDuration, for example 0 to
			// 5 over 1.5 seconds. SetTarget(this) lets Close kill the tween by this object.
			DOTween.To(
					   () => _rank,
					   value => _updateRank(value),
					   _currentRank,
					   _resultDisplayDuration
			).SetTarget(this).SetEase(_resultDisplayEaseType).OnComplete(_completeUpdateRank);
		}
	}

	/// <summary>
	/// The sound flag is set only when the integer actually changes, so tween frames that land on
	/// the same value play no tick, and a value of 0 never plays one.
	/// </summary>
	private int _updateRank(int value)
	{
		bool sound = false;

		if (_rank != value) {
			sound = true;
		}

		_rank = value;
		_resultDisplayRankText.text = string.Format("{0}",_rank);

		if (0 < value && sound) {
			CtrlSound.GetInstance().PlayScore ();
		}

		return _rank;
	}

	private void _completeUpdateRank()
	{
	}

	public override void Close()
	{
		//コルーチン止める
		StopAllCoroutines();
		// The rank count-up stops with it, so no tick plays after leaving.
		DOTween.Kill(this);

		//リザルト画面退場開始
		base.Close();
	}

	/// <summary>
	/// Pops the previous menu off CtrlMenu's stack and changes back to it.
	/// </summary>
	public override void ChangePrev()
	{
		//戻るの前はPop
		ObjMenuBase objMenuBase = CtrlMenu.GetInstance().PopMenuObj();
		CtrlMenu.GetInstance().ChangeMenu(this,objMenuBase,true);
	}

	/// <summary>
	/// Marks the ranking stage in CtrlQuestion before the option modal opens.
	/// </summary>
	public void ChangeNext()
	{
		CtrlQuestion.GetInstance().SetRankingStageId();
		ObjModalSelectOption.GetInstance ().Open ();
	}

	//--------------------------------------------------------------
	// Unityイベント系
	//--------------------------------------------------------------
	//オープンしたとき
	protected override void OnEnable()
	{
		// Sets the starting label state: no-data is visible and the loading and rank labels are
		// hidden until _open switches them.
		base.OnEnable();
		//results==================
		//各種ボタンアニメ
		StartAnimButtons ();
		_loadingText.gameObject.SetActive(false);
		_noDataText.gameObject.SetActive(true);
		_resultDisplayRankText.gameObject.SetActive (false);
	}

	public void OnclickHelp()
	{
		ObjMsgBoxSimpleMessage.GetInstance().Open(ObjMsgBoxSimpleMessage.EMessageIndex.RankingHelp,false);
	}

	public void OnClickRanking()
	{
		CtrlMenu.GetInstance().ChangeMenu(this,ObjMenuRankingList.GetInstance(),false);
	}
}
