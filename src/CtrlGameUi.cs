/*
 * Drives the in-game HUD: category and stage labels, the countdown texts and icon, the damage
 * label, the combo counter and the score. Init shows or hides the canvas, picks labels by stage
 * kind, starts the game-start slow motion, and then resets the damage, timer and combo displays.
 * The combo display owns one auto-clear coroutine held in a field, which SetCombo replaces and
 * ResetCombo stops. Each score update runs its own delayed coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using TextFx;
using UnityEngine.UI;
using Exploder;

/// <summary>
/// ゲーム中のUIを制御する
/// </summary>
public class CtrlGameUi : MonoBehaviour {

	//--------------------
	// prop
	//--------------------

	// インスタンス
	static CtrlGameUi _instance = null;
	public static CtrlGameUi GetInstance()
	{
		if( !_instance )
		{
			// Unlike the lookup by object name elsewhere, the instance here comes from a property
			// on GameSystem.
			_instance = GameSystem.GetInstance().CtrlGameUi;
		}
		return _instance;
	}

    public ObjGameUiStageNameLabel ObjGameUiStageNameLabel
    {
        get { return _objGameUiStageNameLabel; }
    }

	// シリアライズフィールド
	[SerializeField]
	Canvas _canvasGameUi;
	[SerializeField]
	RectTransform _canvasGameUiRect;
	[SerializeField]
	TextMeshProUGUI _ObjCountDown;
	[SerializeField]
	TextFxTextMeshProUGUI _ObjCountDownSubText;
	[SerializeField]
	TextFxTextMeshProUGUI _ObjScore;
	[SerializeField]
	TextFxTextMeshProUGUI _ObjComboLabel;
	[SerializeField]
	TextFxTextMeshProUGUI _ObjComboNum;
	[SerializeField]
	GameObject _ObjDamageLabel;
	[SerializeField]
	TextMeshProUGUI _ObjDamageLabelText;
	[SerializeField]
	Image _ObjTimerIcon;
	[SerializeField]
	TextMeshProUGUI[] _ObjGameUiTimer;
	[SerializeField]
	TextMeshProUGUI[] _ObjGameUiSubTimer;

    [SerializeField]
    private ObjGameUiStageNameLabel _objGameUiStageNameLabel;

	// コンボ制御コルーチン
	IEnumerator _coroutineCombo;

	[SerializeField]
	[Header("ゲーム開始時のスローモーション開始までのディレイ")]
	float _durationSlowMotionGameStart = 1f;

	[SerializeField]
	[Header("ゲーム開始時のスローモーションの長さ")]
	float _timeScaleSlowMotionDuration = 1f;



	string _createCategoryAndStageLabelStr(string str){
		
		Utility.ResetStringBuilder();
		Utility.AppendStringBuilder(str);
		// Both the two-character backslash-n sequence and a real line break are removed, so labels
		// written with either show on one line.
		Utility.ReplaceStringBuilder( "\\n", string.Empty );
		Utility.ReplaceStringBuilder( "\n", string.Empty );
		return Utility.GetStringBuilder();
	}

	/// <summary>
	/// カテゴリ名を上部カテゴリー表示に表示させる
	/// </summary>
	public void SetCategoryLabel(string str){
		_objGameUiStageNameLabel.CategoryText = _createCategoryAndStageLabelStr(str);
	}
	public string GetCategoryLabel()
	{
		return _objGameUiStageNameLabel.CategoryText;
    }

    /// <summary>
    /// ステージ名を上部カテゴリー表示下に表示させる
    /// </summary>
    public void SetStageLabel(string str)
    {
        var stageName = _createCategoryAndStageLabelStr(str);
        // Exactly one of StageTextCS and StageText ends up holding the label, chosen by whether it
        // contains the literal above; the other is emptied.
        if (stageName.ToLower().Contains("测试".ToLower()))
        {
            _objGameUiStageNameLabel.StageTextCS = stageName;
            _objGameUiStageNameLabel.StageText = string.Empty;
            Debug.Log("$$$$$$$$$$$ SetStageLabel $$$$$$$ :" + str);
        }
        else
        {
            _objGameUiStageNameLabel.StageText = stageName;
            _objGameUiStageNameLabel.StageTextCS = string.Empty;
        }
	}

	/// <summary>
	/// カウントダウンの設定を初期化する
	/// </summary>
	public void ResetObjGameUiTimer()
	{
		// Needs at least three timer texts and two sub-timer texts; only the first timer starts
		// visible, and the sub texts mirror the main ones.
		_ObjGameUiTimer[ 0 ].gameObject.SetActive( true );
		_ObjGameUiTimer[ 1 ].gameObject.SetActive( false );
		_ObjGameUiTimer[ 2 ].gameObject.SetActive( false );
		for( int i = 0; i < 2; ++i  )
		{
			_ObjGameUiTimer[ i ].text = "3";
			_ObjGameUiSubTimer[ i ].text = _ObjGameUiTimer[ i ].text;
		}
		
		if( !_ObjTimerIcon.enabled )
		{
			_ObjTimerIcon.enabled = true;
		}
	}

	/// <summary>
	/// カウントダウンの数値を設定する
	/// </summary>
	public void SetObjGameUiTimer( int timeValue )
	{
		for( int i = 0; i < 2; ++i  )
		{
			_ObjGameUiTimer[ i ].text = string.Format("{0}",timeValue);
			_ObjGameUiSubTimer[ i ].text = _ObjGameUiTimer[ i ].text;
		}
		// Values above 99 hide the timer icon, so 120 shows without it while 99 shows it; only
		// texts 0 and 1 are updated.
		if( 99 < timeValue )
		{

			if( _ObjTimerIcon.enabled )
			{
				_ObjTimerIcon.enabled = false;
			}

		}else{
			if( !_ObjTimerIcon.enabled )
			{
				_ObjTimerIcon.enabled = true;
			}
		}

	}

	/// <summary>
	/// カウントダウンのサブ表示に切り替える
	/// </summary>
	public void SwitchObjGameUiTimer()
	{
		// Acts only while the first text is visible, so later calls change nothing.
		if( _ObjGameUiTimer[ 0 ].gameObject.activeSelf )
		{
			_ObjGameUiTimer[ 0 ].gameObject.SetActive( false );
			_ObjGameUiTimer[ 1 ].gameObject.SetActive( true );
		}
	}

	/// <summary>
	/// 時間を60秒にして表示し続ける
	/// </summary>
	public void SetDummyObjGameUiTimer()
	{
		_ObjGameUiTimer[ 0 ].gameObject.SetActive( false );
		_ObjGameUiTimer[ 1 ].gameObject.SetActive( false );
		_ObjGameUiTimer[ 2 ].gameObject.SetActive( true );
		// SetObjGameUiTimer never writes the third text, so this value stays fixed.
		_ObjGameUiTimer[ 2 ].text = "60";
	}

	/// <summary>
	/// 一時停止ポーズボタンを押した
	/// </summary>
	public void OnClickButtonPause()
	{
		ObjModalPause.GetInstance().Open();
	}


	/// <summary>
	/// ダメージラベルを消去する
	/// </summary>
	public void ClearLabel()
	{
		_ObjDamageLabel.gameObject.SetActive( false );

	}

	/// <summary>
	/// ダメージラベルを作成する
	/// </summary>
	public void SetDamageLabel( Vector3 worldPos,int damageValue )
	{
		// すでに出てたら一度クリアする
		if( _ObjDamageLabel.gameObject.activeSelf )
		{
			ClearLabel();
		}

		_ObjDamageLabelText.text = string.Format("{0}",damageValue);

		_ObjDamageLabel.gameObject.SetActive(true);

	}

	/// <summary>
	/// コンボラベルの設定をリセットする
	/// </summary>
	public void ResetCombo()
	{
		_ObjComboLabel.gameObject.SetActive( false );

		int initNumValue = 0;
		_ObjComboNum.text = string.Format("{0}",initNumValue);

		_clearCoroutineCombo();
	}

	/// <summary>
	/// 指定秒数の待機後、コンボ表示をリセットする
	/// </summary>
	IEnumerator _coroutineResetCombo()
	{
		// WaitForSeconds uses scaled time, so slow motion stretches this delay.
		float duration = 2.5f;
		yield return new WaitForSeconds(duration);

		ResetCombo();
		yield break;
	}

	/// <summary>
	/// _coroutineResetComboを停止する
	/// </summary>
	void _clearCoroutineCombo()
	{
		if( _coroutineCombo != null )
		{
			StopCoroutine( _coroutineCombo );
		}
		_coroutineCombo = null;
	}

	/// <summary>
	/// コンボ数を設定する
	/// </summary>
	public void SetCombo( int num,float duration )
	{
		// Levels start at 0, so level 0 shows 1. With ComboLevelMax 10, level 8 shows 9 and level
		// 9 or 10 shows MAX.
		num ++;
		_ObjComboLabel.gameObject.SetActive( false );

		// コンボラベルの表示数値を変更
		if( CtrlCombo.ComboLevelMax > num )
		{
			_ObjComboNum.text = string.Format("{0}",num);
		}else{
			_ObjComboNum.text = "MAX";
		}

		_ObjComboLabel.gameObject.SetActive( true );

		// Replacing the pending reset makes the display clear 2.5 seconds after the latest combo,
		// not the first.
		_clearCoroutineCombo();
		_coroutineCombo = _coroutineResetCombo();
		StartCoroutine( _coroutineCombo );

	}

	/// <summary>
	/// スコア表示設定をリセットする
	/// </summary>
	public void ResetScore()
	{
		int initScoreValue = 0;
		_ObjScore.text = string.Format("{0}",initScoreValue);
		_ObjScore.gameObject.SetActive( true );

		_ObjScore.AnimationManager.PlayAnimation( 0, 0 );
	}

	/// <summary>
	/// 指定秒数の待機後,スコア表示を更新する
	/// </summary>
	public void SetScore( int num, float duration )
	{
		// Calls are not queued; each coroutine writes its own number when its own wait ends.
		StartCoroutine( _setScore( duration, num ) );
	}
	IEnumerator _setScore( float duration, int num)
	{
		yield return new WaitForSeconds(duration);
		_ObjScore.text = string.Format("{0}",num);

		// The score object is off for one frame before it is shown again and its first animation
		// is replayed.
		_ObjScore.gameObject.SetActive(false);
		yield return null;

		_ObjScore.gameObject.SetActive(true);
		_ObjScore.AnimationManager.PlayAnimation( 0, 0 );

		yield break;
	}

	/// <summary>
	/// このＧＡＭＥ表示を初期化する
	/// </summary>
	public void Init( bool setActive )
	{
		gameObject.SetActive( setActive );

		// Category & Stageラベル設定
		if( setActive )
		{
            // Tutorial takes priority over ranking, and ranking over brush-up; a normal stage sets
            // only the stage label and keeps the current category text.
            if (CtrlTutorial.GetInstance().IsEnable())
            {
                SetCategoryLabel(_objGameUiStageNameLabel.GetTutorialLabel());
                SetStageLabel(string.Empty);
            }
            else if (CtrlQuestion.GetInstance().IsRankingStage())
            {
                SetCategoryLabel(_objGameUiStageNameLabel.GetRankingLabel());
                SetStageLabel(string.Empty);
            }
            else if (CtrlQuestion.GetInstance().IsBrushUpStage())
            {
                SetCategoryLabel(_objGameUiStageNameLabel.GetBrushUpLabel());
                var stageLabelStr = CtrlQuestion.GetInstance().GetStageLabel();
                SetStageLabel(stageLabelStr);
            }
            else
            {
                var stageLabelStr = CtrlQuestion.GetInstance().GetStageLabel();
                SetStageLabel(stageLabelStr);
            }

			this._objGameUiStageNameLabel.gameObject.SetActive(true);

			//指定秒数後にゲーム開始のスローモーションをはじめる
			GameSystem.GetInstance().StartSlowMotionGameStart( _durationSlowMotionGameStart, _timeScaleSlowMotionDuration );
		}

		// These resets run whether the HUD was shown or hidden.
		ClearLabel();
		ResetObjGameUiTimer();
		ResetCombo();


	}

}
