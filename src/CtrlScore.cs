/*
 * Holds the current stage's score and star count, turns scores into star counts and rating texts,
 * and decides whether clearing a stage unlocks the next one. Reset clears the state and the score
 * UI, and AddScore scales each award by the combo level. CalcGetStarAndNextStageOpen derives
 * _starNum from the score and sets OpenNextStage. On stages that are neither ranking nor brush-up
 * it can also record a stage clear and send analytics events.
 */
using UnityEngine;

public class CtrlScore : MonoBehaviour
{
    private static CtrlScore _instance = null;

    // 点dataと星の数のボーター値
	[SerializeField]
	[Header("点数と星の数のボーター値")]
	private int[] _starBoaderArray;

	// 獲得した星の数に応じた褒め文章
	[SerializeField]
	[Header("獲得した星の数に応じた褒め文章")]
	private string[] _rateStringArray;

    /// <summary>
    /// Star count at or above which CalcGetStarAndNextStageOpen unlocks the next stage and counts a
    /// clear.
    /// </summary>
    public const int LockOpenStarNum = 3; // 何個以上でロック解除できるか. 

	//--------------------------------------------------------------------------

	/// <summary>
	/// インスタンス取得.
	/// </summary>
	public static CtrlScore GetInstance()
	{
		if (!_instance)
		{
			_instance = GameObject.Find("GameSystem").GetComponent<CtrlScore>();
		}

		return _instance;
	}
	//--------------------------------------------------------------------------

	// 点数加算ベース値
	[SerializeField]
	[Header("点数加算ベース値")]
	private int _baseAddScore = 100;
    public int BaseAddScore { get { return _baseAddScore; } }

	// writingモード点数加算ベース値
	[SerializeField]
	[Header("writingモードの点数加算ベース値")]
	private int _baseAddScoreForWritingMode = 200;
    public int BaseAddScoreForWritingMode { get { return _baseAddScoreForWritingMode; } set { _baseAddScoreForWritingMode = value; } }

    /// <summary>
	/// 点数.
	/// </summary>
	private int _score;
    public int Score { get { return _score; } }

    /// <summary>
    /// 取った星の数.
    /// </summary>
    private int _starNum;
    public int StarNum { get { return _starNum; } }

    /// <summary>
    /// 次のステージをオープンするか.
    /// </summary>
    private bool _openNextStage;
    public bool OpenNextStage { get { return _openNextStage; } set { _openNextStage = value; } }

    //--------------------------------------------------------------------------

    /// <summary>
    /// ハイスコア.
    /// </summary>
    public int HighScore { get { return CtrlQuestion.GetInstance().GetStagePlayInfoHighScore(); } }

    //--------------------------------------------------------------------------

    // Use this for initialization
    void Start()
    {
        Reset();
    }

	// Update is called once per frame
	void Update()
    {
	}

    /// <summary>
    /// 点数をリセット.
    /// </summary>
    public void Reset()
    {
        _score = 0;
        // This overwrites the zero set just above, so the starting score is whatever
        // SROptions.GetStartScoreNum returns.
        _score = SROptions.GetStartScoreNum(); //DEBUG用. 通常は0
        OpenNextStage = false;
        _starNum = 0;

        CtrlGameUi.GetInstance().ResetScore();
    }

    /// <summary>
    /// 点数加算.
    /// </summary>
    public int AddScore(int baseScore)
    {
        // 点数加算の仕様.
        // このステージ内でのコンボ数 + 1 倍くらいにしてみる
        // 0の場合は　計算不要
        int calcedScore = baseScore;
        int comboLevel = CtrlCombo.GetInstance().ComboLevel;
        // At combo level 0 the base is added unchanged. Otherwise it is multiplied by level + 1,
        // so a base of 100 at combo level 2 adds 300. The return value is the new running total,
        // not the amount added.
        if (0 < comboLevel)
        {
            calcedScore *= (comboLevel + 1);
        }

        _score += calcedScore;
        return _score;
    }

    /// <summary>
    /// 点数をセット.
    /// </summary>
    public void SetScore(int score)
    {
        _score = score;
    }

    /// <summary>
    /// 点数に応じた取った星の数を取得.
    /// </summary>
    public int GetStarNum(int score)
    {
        // Element 0 is never compared. The result is the first index whose border is above the
        // score. With borders {0, 500, 1000}, a score of 400 gives 1, 700 gives 2, and 1000 or
        // more gives 3, the array length.
        for (int i = 1; i < _starBoaderArray.Length; i++)
        {
            if (score < _starBoaderArray[i])
            {
                return i;
            }
        }

        return _starBoaderArray.Length;
    }

    /// <summary>
    /// 今の点数に応じた取った星の数を取得.
    /// </summary>
    public int GetStarNum()
    {
        return GetStarNum(_score);
    }
    //--------------------------------------------------------------------------

    /// <summary>
    /// 評価をセット.
    /// </summary>
    public string GetRateString(int starNum)
    {
        string returnRateString = string.Empty;

        try
        {
            // Star counts start at 1, so the text index is one less. An out-of-range count,
            // including 0, is logged and yields an empty string instead of throwing.
            int index = starNum - 1;
            returnRateString = _rateStringArray[index];
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
            returnRateString = string.Empty;
        }

        return returnRateString;
    }

    //--------------------------------------------------------------------------

    /// <summary>
    /// 取った星の数、次のステージをオープンするか計算.
    /// </summary>
    public void CalcGetStarAndNextStageOpen()
    {
		// 星計算
		_starNum = GetInstance().GetStarNum(_score);

        // 次のステージをオープンするかチェック
        OpenNextStage = false;

        // ランキングステージの場合は終了
        if (CtrlQuestion.GetInstance().IsRankingStage())
        {
            return;
        }

        // Brush-up stages, like ranking stages, return with OpenNextStage still false, so neither
        // records a clear or sends analytics.
        if (CtrlQuestion.GetInstance().IsBrushUpStage())
        {
            return;
        }

        if (LockOpenStarNum <= _starNum
        && !CtrlQuestion.GetInstance().IsRankingStage()
        && !CtrlQuestion.GetInstance().IsBrushUpStage()
        )
		{
			// OpenNextStage takes whatever ForceNextStageOpenLock returns. The clear count and the
			// analytics run whatever that result is.
			OpenNextStage = CtrlQuestion.GetInstance().ForceNextStageOpenLock();

			// ステージクリア回数追加
			CtrlSaveData.GetInstance().AddSaveStageClearCount();

			// アナリティクス計算
			{
                CtrlAnalytics.GetInstance().EventStageClear(_score);

                // The clear count is read back after the increment above, so the event reports the
                // total including this clear.
                CtrlAnalytics.GetInstance().EventStageClearNum(CtrlSaveData.GetInstance().LoadStageClearCount());
			}
		}

    }

}
