/*
 * Counts down the game time each frame, drives the on-screen timer digits and ends the game
 * through the menu when the time runs out. StartCountdownForReadingMode and
 * StartCountdownForWritingMode go through StartCountdown, which calls Reset and then activates
 * this object so that Update starts running. StopCountdown and the time-out branch deactivate it
 * again. PenaltyDamage and ForceFinish lower the remaining time directly, and the next Update
 * reacts to the new value. While the remaining time is above the game length, the timer is in its
 * start countdown, which IsStartCountDown reports.
 */
using UnityEngine;

/// <summary>
/// ゲームタイム(残り時間のカウントダウン)管理クラス
/// </summary>
public class CtrlTimer : MonoBehaviour
{
    //ゲーム時間とする秒数
    public const int GameTimeSecondMaxForReadingMode = 60;

    /// <summary>
    /// ライティングモード文字数に応じた制限時間テーブル
    /// </summary>
    [SerializeField]
    [Header("ライティングモード文字数に応じた制限時間テーブル")]
    private int[] _gameTimeSecTableForWritingMode;

    //ゲーム時間の残り(秒)と前回の残り(秒)
    private float _gameTimeSec;
    private float _gameTimePrevSec;
    //ゲーム時間とする秒数
    private int _gameTimeSecondMax = GameTimeSecondMaxForReadingMode;

    /// <summary>
    /// ゲーム開始時のカウントダウン時間.
    /// </summary>
    [SerializeField]
    [Header("ゲーム開始時のカウントダウン時間")]
    private float _startCountDownSecond = 4.0f;

    /// <summary>
    /// 画面中央に残り時間のカウントダウンを表示する敷居時間(残り時間)
    /// </summary>
    [SerializeField]
    [Header("画面中央に残り時間のカウントダウンを表示する敷居時間(残り時間)")]
    private float _lastCountDownRemainingSecond = 4.0f;

    /// <summary>
    /// 残り時間のペナルティダメージ.
    /// </summary>
    [SerializeField]
    [Header("残り時間のペナルティダメージ")]
    private int _penaltyDamageSec = 5;

    public static CtrlTimer GetInstance()
    {
        return GameSystem.GetInstance().CtrlTimer;
    }

    /// <summary>
    /// ライティングモード.ゲーム時間秒を取得する
    /// </summary>
    /// <param name="stageAveCharNum">ステージ平均文字数.</param>
    /// <returns>ゲーム時間秒.</returns>
    public int GetGameTimeSecForWritingMode(int stageAveCharNum)
    {
        //配列は0開始のため、-1をしている
        int index = stageAveCharNum - 1;
        // The stage average character count maps to an element one place earlier, so 3 reads
        // element 2. Counts below 1 or above the table length throw IndexOutOfRangeException.
        return _gameTimeSecTableForWritingMode[index];
    }

    // Update is called once per frame
    private void Update()
    {
        //ゲーム時間を経過時間分減らす
        _gameTimeSec -= Time.deltaTime;

        // Clamping keeps the time from going negative, so the progress rate and the truncating int
        // casts never see values below zero.
        if (0 > _gameTimeSec)
        {
            _gameTimeSec = 0;
        }

        //ゲーム時間がゼロの時は、ゲームリザルトを表示して、自コンポーネントを非アクティブ化します(読み取りモードはループ化)
        if ((int)_gameTimeSec == 0)
        {
            // When the loop option is on, the time restarts at the reading-mode length of 60,
            // whatever length Reset was given. The (int) cast above treats any value under 1.0 as
            // zero.
            if (SROptions.IsGameTimeLoopEnable)
            {
                _gameTimeSec = GameTimeSecondMaxForReadingMode;
            }
            else
            {
                // 時間切れで終了になったのを見せるために強制時間反映をして
                CtrlGameUi.GetInstance().SetObjGameUiTimer(0);
                CtrlMenu.GetInstance().IsOrderBlur = true;
                CtrlMenu.GetInstance().ChangeGameToMenu();
                // Deactivating the object stops Update, so this time-out path runs only once per
                // countdown.
                this.gameObject.SetActive(false);
            }
            
        }

        else if ((int)_gameTimeSec != (int)_gameTimePrevSec)
        {
            // The previous value changes only when the whole second changes, so the UI below is
            // touched about once per second.
            _gameTimePrevSec = _gameTimeSec;

            //画面中央の残り時間のカウントダウン
            if (IsEndCountDown())
            {
                CtrlGameUi.GetInstance().SwitchObjGameUiTimer();
            }

            //ゲーム時間のタイマー文字を更新する
            int countDown = (int)_gameTimePrevSec;
            // During the start countdown the remaining time exceeds the game length, so
            // subtracting it shows the start digits. For example, with a length of 60 and a start
            // countdown of 4.0, Reset gives 64.0, and 63.x displays 3.
            if (_gameTimeSecondMax <= countDown)
            {
                countDown -= _gameTimeSecondMax;
            }
            CtrlGameUi.GetInstance().SetObjGameUiTimer(countDown);
        }
    }

    /// <summary>
    /// リセット.
    /// </summary>
    /// <param name="gameTimeSecondMax">カウントダウン秒数(ゲーム時間秒数).</param>
    public void Reset(int gameTimeSecondMax)
    {
        _gameTimeSecondMax = gameTimeSecondMax;
        // The start countdown is added on top of the game length, so a length of 60 gives 64.0
        // seconds in total.
        _gameTimeSec = _gameTimeSecondMax + _startCountDownSecond;
        // Setting both to the same value means the first UI update happens only when the first
        // whole second has passed.
        _gameTimePrevSec = _gameTimeSec;
    }

    /// <summary>
    /// 強制的に残り時間を0にして、ゲームを終了させます
    /// </summary>
    public void ForceFinish()
    {
        // 次のフレームのUpdateで終了処理が動作します
        _gameTimeSec = 0;
    }
        
    public void StartCountdownForReadingMode()
    {
        //読み取りモードのゲーム時間秒数
        StartCountdown(GameTimeSecondMaxForReadingMode);
    }

    /// <summary>
    /// 残り時間のカウントダウン開始処理.
    /// </summary>
    public void StartCountdownForWritingMode(int gameTime)
    {
        StartCountdown(gameTime);
    }

    private void StartCountdown(int gameTimeSecondMax)
    {
        Reset(gameTimeSecondMax);
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// カウントダウンを停止する.
    /// </summary>
    public void StopCountdown()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 残り時間のペナルティダメージ、ペナルティダメージは引かれる残り時間秒を取得する
    /// </summary>
    /// <returns>ペナルティダメージ</returns>
    public int PenaltyDamage()
    {
        //ゲーム時間を減らす
        _gameTimeSec -= _penaltyDamageSec;

        if (0 > _gameTimeSec)
        {
            _gameTimeSec = 0;
        }
        return _penaltyDamageSec;        
    }

    /// <summary>
    /// ゲーム時間の経過率を取得する
    /// (経過時間÷ゲーム時間)
    /// </summary>
    /// <returns>制限時間経過率.</returns>
    public float GetGameTimeProgressRate()
    {
        // During the start countdown the elapsed time is negative, and the clamp below turns it
        // into 0. The rate then rises toward 1 as the remaining time falls.
        float elapsedTime = _gameTimeSecondMax - _gameTimeSec;

        float gameTimeProgressRate = elapsedTime / _gameTimeSecondMax;
        if (1.0f < gameTimeProgressRate)
        {
            gameTimeProgressRate = 1.0f;
        }
        if (0.0f > gameTimeProgressRate)
        {
            gameTimeProgressRate = 0.0f;
        }
        return gameTimeProgressRate;
    }

    /// <summary>
    /// ゲーム開始時のカウントダウン判定
    /// </summary>
    public bool IsStartCountDown()
    {
        // This is true only while the added start countdown seconds are still left.
        return (_gameTimeSecondMax < _gameTimeSec) ? true : false;
    }

    /// <summary>
    /// 残り時間のカウントダウン判定
    /// </summary>
    public bool IsEndCountDown()
    {
        // With the default threshold of 4.0, this is true for any remaining time under 4 seconds,
        // including 0.
        return (_lastCountDownRemainingSecond > _gameTimeSec) ? true : false;
    }
}
