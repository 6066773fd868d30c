/*
 * Holds the word-quiz stage table and each stage's play record, decides which word is asked next,
 * and rates every answer. A stage id is a category start plus the stage's index inside that
 * category. Ids from 50000 up are writing-mode stages, -1 is the ranking stage, and four ids from
 * 900000 are brush-up stages whose words come from CtrlWordDataHistory. Init loads the table and
 * the play records. InitStageData, or a tutorial variant, then picks a stage and builds a 100-slot
 * question order weighted by mastery. AddTryWordHistory rates each answer and logs it, and the
 * result, copy, update and save methods push those counts to the linked normal and exam stages,
 * where an id whose value plus one is a multiple of five is an exam.
 */
using UnityEngine;
using System.Text;
using System;
using System.Collections.Generic;

/// <summary>
/// Its state lives in fields shared by all methods: stage id, array index, stage data and current
/// play record. The setters and init methods change these together, so changing one alone leaves
/// the others pointing at another stage.
/// </summary>
public class CtrlQuestion : MonoBehaviour
{
    /// <summary>
    /// Asset that holds the whole question table; Init copies its dataStages into _data, so it must
    /// be assigned before Init runs.
    /// </summary>
    [SerializeField]
    [Header("問題データ参照(ScriptableObject)")]
    private ScriptableObjectQuestionData _scriptableObjectQuestionData;

    // -----
    [Serializable]
    public class QuestionUnit
    {
        /// <summary>
        /// Word the player answers. The unit's position in its stage's units array is the question
        /// index used by every count array and by word unique ids.
        /// </summary>
        public string enWord;
        /// <summary>
        /// Meanings of the word; the display lists and the try history only ever read entry 0.
        /// </summary>
        public string[] jpWords;
    }

    [Serializable]
    public class QuestionUnits
    {
        /// <summary>
        /// Id of the stage these units belong to; lookups search the table for it linearly rather
        /// than using the position.
        /// </summary>
        public int stageId;
        public QuestionUnit[] units;
    }

    [Serializable]
    public class QuestionStages
    {
        /// <summary>
        /// Stage table; _stagePlayInfos is built with the same positions, and
        /// GetStageNumberWithinCategory stops early on the assumption that ids ascend.
        /// </summary>
        public QuestionUnits[] stages;
    }

    public const int AnswerWordUnitNum = 4;

    /// <summary>
    /// Size of the question order array and of each per-word count array in a play record. The
    /// per-word mastery rate is also capped at this value.
    /// </summary>
    public const int MaxQuestionNumberInStage = 100;

    /// <summary>
    /// Stage ids at or above this value are writing-mode stages. CheckIllegalStageId moves a
    /// reading id into writing mode by adding this value, so 1003 becomes 51003.
    /// </summary>
    public const int ThresholdWritingModeStageId = 50000;

    /// <summary>
    /// Id of the ranking stage. It has no table entry, and GetNextStageId also returns it to mean
    /// there is no next stage.
    /// </summary>
    public const int StageIdRanking = -1;
    /// <summary>
    /// Ids of the four brush-up stages: the check list and the record list, each with a
    /// writing-mode twin. They resolve through _brushUpStageIds and CtrlWordDataHistory, never
    /// through _data.
    /// </summary>
    public const int StageIdCheckWordDataHistory = 900000;
    public const int StageIdRecordWordDataHistory = 900001;
    public const int StageIdCheckWordDataHistoryWritingMode = 950000;
    public const int StageIdRecordWordDataHistoryWritingMode = 950001;


    /// <summary>
    /// Units of the stage being played. It is null for ranking; for brush-up stages it is the
    /// history list returned by CtrlWordDataHistory.
    /// </summary>
    private QuestionUnits _currentStageData;
    /// <summary>
    /// Position of the current stage in _data.stages and _stagePlayInfos. For ranking and brush-up
    /// stages it holds the stage id itself, which ResetStagePlayInfo relies on to pick their
    /// separate records.
    /// </summary>
    private int _currentStageIndex;
    private QuestionStages _data;

    private int _currentCategoryId;
    private int _currentStageId;
    /// <summary>
    /// Question indexes in the order they are asked: 100 slots filled by repeated weighted rounds
    /// of the stage's words, with -1 marking a slot not yet filled.
    /// </summary>
    private int[] _questionOrderIndexArray;
    /// <summary>
    /// Slot of _questionOrderIndexArray being asked now; StepNextQuestionOrderIndex wraps it back
    /// to 0.
    /// </summary>
    private int _questionOrderIndex;

    /// <summary>
    /// Start id of each category, read as ascending. Each category ends where the next one starts,
    /// and the last one is taken to span 1000 ids.
    /// </summary>
    [SerializeField]
    [Header("カテゴリーID配列")]
    private int[] _categoryIdArray;

    /// <summary>
    /// Capacity of the answer log; answers after this many in one stage are not recorded.
    /// _categoryTermId also uses it as the span of the last category.
    /// </summary>
    public const int TryWordCountMax = 1000;
    /// <summary>
    /// Word unique id of each logged answer, or -1 for an empty slot.
    /// </summary>
    private int[] _tryWordIdHistory;
    /// <summary>
    /// WordResultRating of each logged answer, stored as int and aligned slot by slot with
    /// _tryWordIdHistory.
    /// </summary>
    private int[] _tryWordResultHistory;
    /// <summary>
    /// Number of mistyped characters of each logged answer, aligned with the two arrays above.
    /// </summary>
    private int[] _tryWordMissCharNumberHistory;
    /// <summary>
    /// Next free log slot, which is also the number of logged answers. While it is 0, the next
    /// answer counts as the first word and gets the time handicap.
    /// </summary>
    private int _tryWordHistoryIndex;

    // -----
    // MasterRate計算時の倍率
    public const int WordMasterRateBaseValueGood = 30;
    /// <summary>
    /// A word's rate is 30 per good, 10 per normal and -10 per bad answer, clamped to 0..100. For
    /// example 2 good, 1 normal and 3 bad give 60 + 10 - 30 = 40.
    /// </summary>
    public const int WordMasterRateBaseValueNormal = 10;
    public const int WordMasterRateBaseValueBad = -10;

    // -----
    public class DataScrollViewUnit
    {
        /// <summary>
        /// True for rows built from the answer log of a finished stage, false for rows listing a
        /// stage's words.
        /// </summary>
        public bool _isResult;
        /// <summary>
        /// Index of the word in its own stage's units; together with _stageIndex it identifies the
        /// word when check flags are refreshed.
        /// </summary>
        public int _questionIndex;
        public string _enWord;
        public string _jpWord;
        /// <summary>
        /// Answer rating for result rows; stage word lists leave it at kNone.
        /// </summary>
        public WordResultRating _resultRating;
        /// <summary>
        /// Mastery 0..100 read from the play record when the row is built; it is not updated later.
        /// </summary>
        public int _masterRate;
        public int _missCharNumber;

        // 記録チェック欄にチェックが入っているかどうか
        public bool _checkEnable;

        // ステージIndex(記録モードのみ使用。復習ステージの場合は、それが使用されたステージIndexが入る)
        public int _stageIndex;
    }

    // パフォーマンス考慮用、MasterRateソート処理毎の生成をさけるため、予めKeepしておく用
    private int[] _createQuestionArrayPreHarf;
    /// <summary>
    /// Lower and upper halves of the stage's words after sorting by rate, reused for every round.
    /// _initCreateQuestion sizes them, and an odd word count puts the extra word in the upper half.
    /// </summary>
    private int[] _createQuestionArrayPostHarf;
    /// <summary>
    /// Pairs a question index with its rate, so words can be sorted by rate and still traced back
    /// to their position.
    /// </summary>
    public struct CreateQuestionTemp
    {
        public int index;
        public int masterRate;
    };
    /// <summary>
    /// Every word of the stage with its rate, sorted ascending at the start of each round before
    /// being split into the two halves.
    /// </summary>
    private CreateQuestionTemp[] _createQuestionArrayFull;

    // 画面にListで表示するための
    private EnhancedUI.SmallList<DataScrollViewUnit> _viewDatas;

    // stageId
    private int _openNextStageId = -1;

    // -----
    // 単語回答結果の判定
    public enum WordResultRating
    {
        /// <summary>
        /// The numeric values order the ratings Bad &lt; None &lt; Normal &lt; Good, which the two
        /// correct-order sorts rely on.
        /// </summary>
        kNone   = 0,
        kBad    = -1,
        kNormal = 1,
        kGood   = 2,
    };

    /// <summary>
    /// Answers faster than this many seconds are rated good; AddTryWordHistory scales it by word
    /// speed and by the caller's rate.
    /// </summary>
    [SerializeField]
    [Header("単語回答結果のGood判定ボーダー時間(秒)")]
    private float _wordResultRatingBoderTime = 1f;

    /// <summary>
    /// Answers at or past the good border but faster than this, scaled the same way, are normal;
    /// slower answers are bad.
    /// </summary>
    [SerializeField]
    [Header("単語回答結果のBad判定ボーダー時間(秒)")]
    private float _wordResultRatingBadBoderTime = 10f;

    /// <summary>
    /// Seconds, scaled the same way, taken off the answer time of the first word logged in a stage.
    /// </summary>
    [SerializeField]
    [Header("最初の単語用ハンディ(指定秒数、解答秒数から引く)")]
    private float _wordResultRatingFirstWordHandy = 0.5f;

    /// <summary>
    /// One pending answer whose rating counts were already added, but whose try count and log entry
    /// wait for AddTemporaryWordResultHistory. A questionIndex of -1 means nothing is pending.
    /// </summary>
    public struct TemporaryWordResultHistory
    {
        public int questionIndex;
        public int wordUniqueId;
        public WordResultRating resultRating;
        public int missCharNumber;
    };
    private TemporaryWordResultHistory _temporaryWordResultHistory = new TemporaryWordResultHistory();

    // -----
    // 各ステージの遊んだ情報リストID
    private StagePlayInfo[] _stagePlayInfos;

    // 現在のステージID情報
    private StagePlayInfo _currentStagePlayInfo;

    // ランキング用データ
    private StagePlayInfo _rankingStagePlayInfo;

    // 復習ステージ用データリスト
    // 1. 記録チェック用ステージ
    // 2. 記録ステージ
    // 3. 記録チェック用ステージ(WritingMode用)
    // 4. 記録ステージ(WriginMode用)
    private StagePlayInfo[] _brushUpStagePlayInfos;

    // 復習ステージのExObjectに保存するためのステージIDリスト
    private int[] _brushUpStageIds = { StageIdCheckWordDataHistory, StageIdRecordWordDataHistory, StageIdCheckWordDataHistoryWritingMode, StageIdRecordWordDataHistoryWritingMode };

    /// <summary>
    /// Reaches the instance through GameSystem's singleton rather than a static field of its own.
    /// </summary>
    public static CtrlQuestion GetInstance()
    {
        return GameSystem.GetInstance().CtrlQuestion;
    }

    /// <summary>
    /// Ids below 50000 give Reading and all others Writing, so 1003 is Reading and 51003 is
    /// Writing.
    /// </summary>
    public GameSystem.EMode GetStageIdToMode(int stageId)
    {
        if (ThresholdWritingModeStageId > stageId)
        {
            return GameSystem.EMode.Reading;
        }
        else
        {
            return GameSystem.EMode.Writing;
        }
    }

    public bool IsRankingStage()
    {
        return IsRankingStage(CurrentStageId);
    }

    public bool IsRankingStage(int stageId)
    {
        if (stageId == StageIdRanking)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Switches to ranking: category 0, stage id -1, and the ranking record becomes current.
    /// CurrentStageIndex and the stage data are not touched.
    /// </summary>
    public void SetRankingStageId()
    {
        _currentCategoryId = 0;
        _currentStageId = StageIdRanking;

        // -1 is passed as the index, and ResetStagePlayInfo maps it to the ranking record.
        ResetStagePlayInfo(_currentStageId);
    }

    public bool IsBrushUpStage()
    {
        return IsBrushUpStage(CurrentStageId);
    }

    /// <summary>
    /// True for all four brush-up ids, reading and writing alike, by testing the check pair and
    /// then the record pair.
    /// </summary>
    public bool IsBrushUpStage(int stageId)
    {
        if (IsCheckWordDataHistoryStage(stageId))
        {
            return true;
        }

        if (IsRecordWordDataHistoryStage(stageId))
        {
            return true;
        }

        return false;
    }

    public bool IsCheckWordDataHistoryStage()
    {
        return IsCheckWordDataHistoryStage(CurrentStageId);
    }

    public bool IsCheckWordDataHistoryStage(int stageId)
    {
        if (StageIdCheckWordDataHistory == stageId)
        {
            return true;
        }

        if (StageIdCheckWordDataHistoryWritingMode == stageId)
        {
            return true;
        }

        return false;
    }

    public bool IsRecordWordDataHistoryStage()
    {
        return IsRecordWordDataHistoryStage(CurrentStageId);
    }

    public bool IsRecordWordDataHistoryStage(int stageId)
    {
        if (StageIdRecordWordDataHistory == stageId)
        {
            return true;
        }

        if (StageIdRecordWordDataHistoryWritingMode == stageId)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// In writing mode, a current id below 50000 is moved into the writing block and the stage is
    /// reloaded. In reading mode, and for ids already at or above 50000, nothing changes.
    /// </summary>
    public void CheckIllegalStageId()
    {
        if (GameSystem.GetInstance().Mode == GameSystem.EMode.Writing)
        {
            if (ThresholdWritingModeStageId > CurrentStageId)
            {
                if (false == IsCheckWordDataHistoryStage())
                {
                    if (false == IsRecordWordDataHistoryStage())
                    {
                        // A reading stage id used in writing mode is moved by the writing
                        // threshold into the writing block of the same stage, and its play info
                        // with it.
                        _currentStageId += ThresholdWritingModeStageId;
                        // The array index has to follow the new id before InitStageData runs,
                        // because ResetStagePlayInfo inside it picks the record by that index.
                        CurrentStageIndex = _stageIdToStageIndex(_currentStageId);
                        InitStageData();
                    }
                }
            }
        }
    }

    /// <summary>
    /// A stage id is the category start plus the index within it, so category 1000 and index 7 give
    /// 1007.
    /// </summary>
    public int GetStageIndexToStageId(int stageIndex, int categoryId)
    {
        return categoryId + stageIndex;
    }

    public int GetStageIndexToStageId(int stageIndex)
    {
        return GetStageIndexToStageId(stageIndex, _currentCategoryId);
    }

    /// <summary>
    /// Inverse of GetStageIndexToStageId: 1007 in category 1000 gives local index 7.
    /// </summary>
    public int GetStageIdToLocalIndex(int stageId, int categoryId)
    {
        return stageId - categoryId;
    }

    /// <summary>
    /// Id of the next stage as last found by ForceNextStageOpenLock, or -1 until that method has
    /// found one.
    /// </summary>
    public int OpenNextStageId
    {
        get
        {
            return _openNextStageId;
        }
    }

    /// <summary>
    /// A stage is normal unless it is ranking or its id plus one is a multiple of five. So 4, 9 and
    /// 1004 are exams, while 0..3 and 5..8 are normal. All four brush-up ids also count as normal
    /// here.
    /// </summary>
    public bool IsNormalStage(int stageId)
    {
        if (IsRankingStage(stageId))
        {
            return false;
        }

        // Adding 1 makes the last stage of each group of five land on the multiple: 4 gives 5, and
        // 9 gives 10.
        int index = stageId + 1;
        if(0 == (index % 5))
        {
            return false;
        }

        return true;
    }

    public bool IsNormalStage()
    {
        return IsNormalStage(CurrentStageId);
    }

    /// <summary>
    /// What remains after excluding ranking, brush-up and normal stages: ids whose value plus one
    /// is divisible by five.
    /// </summary>
    public bool IsExamStage(int stageId)
    {
        if (IsRankingStage(stageId))
        {
            return false;
        }
        if (IsBrushUpStage(stageId))
        {
            return false;
        }
        if (IsNormalStage(stageId))
        {
            return false;
        }
        return true;
    }

    public bool IsExamStage()
    {
        return IsExamStage(CurrentStageId);
    }

    /// <summary>
    /// Maps a normal stage to the exam that closes its group of five: for 7, 7 % 5 = 2 and 7 + (4 -
    /// 2) = 9. Exam and brush-up ids come back unchanged.
    /// </summary>
    public int GetStageIdToExamStageId(int stageId)
    {
        if (IsBrushUpStage(stageId))
        {
            return stageId;
        }

        if (false == IsNormalStage(stageId))
        {
            return stageId;
        }

        int index = stageId % 5;

        return stageId + (4 - index);
    }

    /// <summary>
    /// Turns a normal stage's question index into its slot in the exam's combined list, offset by
    /// the words of the earlier stages in the group. Stage 7 with 20 units and question 3 gives 20
    /// * 2 + 3 = 43. This stage's unit count is used for each earlier stage, and exam ids pass
    /// through unchanged.
    /// </summary>
    public int GetStageQuestionIdToExamQuestionId(int stageId, int questionId)
    {
        if (IsExamStage(stageId))
        {
            return questionId;
        }

        QuestionUnits stgeUnits = GetStageData(stageId);

        int index = stageId % 5;

        int offsetQuestionId = (stgeUnits.units.Length * index);
        return offsetQuestionId + questionId;
    }



    public bool IsPlayEnableExamStage()
    {
        return IsPlayEnableExamStage(CurrentStageId);
    }

    /// <summary>
    /// Brush-up and normal stages are always playable. An exam is playable once its best score
    /// reached three stars, with any of three purchases, or when the last exam run fell on another
    /// day.
    /// </summary>
    public bool IsPlayEnableExamStage(int stageId)
    {
        if (IsBrushUpStage(stageId))
        {
            return true;
        }

        if (IsNormalStage(stageId))
        {
            return true;
        }

        // 最高星数が3以上なら遊べる
        int starNum = GetStagePlayInfoMaxStarNum(stageId);
        if (3 <= starNum)
        {
            return true;
        }

        // 全部入りパック　または　サブスクリプションをお持ちか？
        {
            if (CtrlSaveData.GetInstance().LoadPurchaseExamStageFreePass())
            {
                return true;
            }
            else if (CtrlSaveData.GetInstance().LoadPurchaseAllInPack())
            {
                return true;
            }
            else if (CtrlSaveData.GetInstance().LoadPurchaseSubscription())
            {
                return true;
            }
        }

        CtrlSaveData saveData = CtrlSaveData.GetInstance();
        if (IsPrevExamPlayNotSameDate())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 前回のプレイ開始時刻と日付が違うか
    /// 遊べるかどうかの判定用
    /// </summary>
    /// <returns></returns>
    public bool IsPrevExamPlayNotSameDate()
    {
        CtrlSaveData saveData = CtrlSaveData.GetInstance();
        DateTime lastRunExamStageDataTime = saveData.LoadLastRunExamStageDateTime();

        CtrlDateTime ctrlDateTime = CtrlDateTime.GetInstance();
        // CtrlDateTime decides whether the stored time of the last exam run lies on a different
        // day from now.
        if (ctrlDateTime.CheckDifferenceDay(lastRunExamStageDataTime))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts exam stages in the table whose best score reaches CtrlScore.LockOpenStarNum stars. If
    /// counting throws, the exception is logged and the count reached so far is returned.
    /// </summary>
    public int GetAlreadyClearExamStageNum()
    {
        int clearExamStageNum = 0;
        try
        {
            // A negative saved id means no exam has been run yet, so 0 is returned without
            // scanning.
            int lastRunExamStageId = CtrlSaveData.GetInstance().LoadLastRunExamStageId();
            if (0 > lastRunExamStageId)
            {
                return clearExamStageNum;
            }

            for (int i = 0; i < _stagePlayInfos.Length; ++i)
            {
                int stageId = _stagePlayInfos[i]._stageId;

                if (IsExamStage(stageId))
                {
                    int starNum = GetStagePlayInfoMaxStarNum(stageId);
                    if (CtrlScore.LockOpenStarNum <= starNum)
                    {
                        clearExamStageNum += 1;
                    }
                }
            }
            Debug.Log(string.Format("GetAlreadyClearExamStageNum: '{0}'", clearExamStageNum));
        }
        catch (Exception e)
        {
            Debug.LogException(e, this);
        }

        return clearExamStageNum;
    }

    /// <summary>
    /// ランキングステージプレイ可能なら真
    /// </summary>
    /// <returns></returns>
    public bool IsPlayEnableRankingStage()
    {
        // Any stage other than ranking passes this check. The ranking stage needs one of three
        // purchases, or a last ranking run saved on another day.
        if (!IsRankingStage())
        {
            return true;
        }

        // ランキングステージ自由行き券を購入しているか？
        {
            if (CtrlSaveData.GetInstance().LoadPurchaseRankingFreePass())
            {
                return true;
            }
            else if (CtrlSaveData.GetInstance().LoadPurchaseAllInPack())
            {
                return true;
            }
            else if (CtrlSaveData.GetInstance().LoadPurchaseSubscription())
            {
                return true;
            }
        }
        

        CtrlSaveData saveData = CtrlSaveData.GetInstance();
        DateTime lastRunRankingStageDataTime = saveData.LoadLastRunRankingStageDateTime();

        if (CtrlDateTime.GetInstance().CheckDifferenceDay(lastRunRankingStageDataTime))
        {
            return true;
        }

        return false;
    }



    /// <summary>
    /// 復習ステージプレイ可能なら真
    /// </summary>
    /// <returns></returns>
    public bool IsPlayEnableBrushUpStage()
    {
        // 全部入りパック　または　サブスクリプションをお持ちか？
        {
            if (CtrlSaveData.GetInstance().LoadPurchaseBrushUpStageFreePass())
            {
                return true;
            }
            else if (CtrlSaveData.GetInstance().LoadPurchaseAllInPack())
            {
                return true;
            }
            else if (CtrlSaveData.GetInstance().LoadPurchaseSubscription())
            {
                return true;
            }
        }

        // Without a purchase, CtrlWordDataHistory decides from its own stored time whether
        // brush-up play is open.
        if (CtrlWordDataHistory.GetInstance().IsEnableDateTimePlayEnableBrushUpStage())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 復習ステージの「記録チェック」プレイ可能なら真
    /// </summary>
    /// <returns></returns>
    public bool IsPlayEnableCheckWordDataHistoryStage()
    {
        // 単語があればプレイ可能
        if (0 < GetUnitNum())
        {
            // GetUnitNum reads the current stage's units, which for a brush-up stage is its
            // history list, so an empty list makes the stage unplayable.
            return true;
        }

        return false;
    }


    /// <summary>
    /// 復習ステージの「記録復習」プレイ可能なら真
    /// </summary>
    /// <returns></returns>
    public bool IsPlayEnableRecordWordDataHistoryStage()
    {
        // 単語があればプレイ可能
        if (0 < GetUnitNum())
        {
            return true;
        }


        return false;
    }

    // -----

    /// <summary>
    /// カテゴリー名とステージ名を返す
    /// </summary>
    /// <returns></returns>
    public string GetCategoryAndStageLabel()
    {
        // The tutorial label takes precedence over ranking; any other stage joins the category
        // label with GetStageLabel.
        if(CtrlTutorial.GetInstance().IsEnable())
        {
            return CtrlGameUi.GetInstance().ObjGameUiStageNameLabel.GetTutorialLabel();
        }

        if (GetInstance().IsRankingStage())
        {
            return CtrlGameUi.GetInstance().ObjGameUiStageNameLabel.GetRankingLabel();
        }

        StringBuilder sb = new StringBuilder(CtrlGameUi.GetInstance().GetCategoryLabel());
        sb.Append(string.Empty);
        sb.Append(GetStageLabel());
        return sb.ToString();
    }

    /// <summary>
    /// ステージナンバーのアルファベットと数字、復習ステージ系は★表記
    /// </summary>
    /// <returns></returns>
    public string GetStageLabel()
    {
        // The label text comes from ObjMenuPractice for the current id and category, and is
        // returned as built there.
        string stageLabel = ObjMenuPractice.GetInstance().GetStageLabel(CurrentStageId, CurrentCategoryId);
        StringBuilder sb = new StringBuilder(stageLabel);

        if (!IsBrushUpStage(CurrentStageId))
        {
            int localCategoryIndex = GetStageIdToLocalIndex(CurrentStageId, CurrentCategoryId);
            int displayStageIndex = localCategoryIndex + 1;
            if (0 == (displayStageIndex % 5))
            {
                int stageLanke = displayStageIndex / 5;
            }
        }

        return sb.ToString();
    }

    // -----

    public QuestionUnits CurrentStageData
    {
        get
        {
            return _currentStageData;
        }
        set
        {
            _currentStageData = value;
        }
    }

    public int CurrentStageIndex
    {
        get
        {
            return _currentStageIndex;
        }
        set
        {
            _currentStageIndex = value;
        }
    }

    public QuestionStages Data
    {
        get
        {
            return _data;
        }
    }

    public int CurrentCategoryId
    {
        get
        {
            return _currentCategoryId;
        }
        set
        {
            _currentCategoryId = value;
        }
    }

    // 設定時はカテゴリー内のステージIndexを渡す
    public int CurrentStageId
    {
        get
        {
            return _currentStageId;
        }
        set
        {
            // Takes an index within the category and needs CurrentCategoryId set first: category
            // 1000 and value 3 give 1003. The stage data, array index and play record are then all
            // switched to that id.
            _currentStageId = GetStageIndexToStageId(value, _currentCategoryId);
            CtrlWordDataHistory.GetInstance().ResetCachedWordData();
            _currentStageData = GetStageData(_currentStageId);
            CurrentStageIndex = _stageIdToStageIndex(_currentStageId);
            // The array index, not the id, selects the play record. For ranking and brush-up ids
            // the index equals the id, so their separate records are found.
            ResetStagePlayInfo(CurrentStageIndex);
        }
    }

    /// <summary>
    /// Bad border in seconds scaled by word speed; unlike AddTryWordHistory, it applies no per-call
    /// rate.
    /// </summary>
    public float WordResultRatingBadBoderTime
    {
        get
        {
            return _wordResultRatingBadBoderTime * CtrlWordSpeed.GetInstance().CurrentSpeed();
        }
    }

    // -----

    public void Init()
    {
        // Order matters: stage table first, then the view list, then the play records. Loading the
        // records also allocates the answer log that InitStageData later resets.
        _currentStageId = 0;
        _data = _scriptableObjectQuestionData.dataStages;

        _initDataScrollViewUnit();

        InitStagePlayInfos();
    }

    public void InitStageData()
    {
        // Ranking only clears the answer log. Its words are asked with the order slot as the
        // question index, so no order array is built.
        if (IsRankingStage(CurrentStageId))
        {
            _resetTryWordHistory();
            return;
        }

        // For brush-up ids this reads the history list as it stands at this call.
        _currentStageData = GetStageData(CurrentStageId);

        // Relies on the index already set by the CurrentStageId setter or by CheckIllegalStageId.
        ResetStagePlayInfo(CurrentStageIndex);

        _resetTryWordHistory();

        _clearTemporaryWordResultHistory();

        _questionOrderIndex = 0;
        // A fresh array of -1 values, so _createQuestionCopyTempToMasterArray starts writing at
        // slot 0.
        _questionOrderIndexArray = new int[MaxQuestionNumberInStage];
        for (int i = 0; i < MaxQuestionNumberInStage; ++i)
        {
            _questionOrderIndexArray[i] = -1;
        }

        // Sizes the half arrays for this stage's word count, then fills all 100 slots with
        // weighted rounds.
        _initCreateQuestion();
        _createQuestion();
    }

    /// <summary>
    /// The tutorial always uses category 0, stage 0, and asks its words in plain table order
    /// instead of weighted rounds.
    /// </summary>
    public void InitTutorialStageData()
    {
        _currentCategoryId = 0;
        _currentStageId = 0;
        _currentStageData = GetStageData(CurrentStageId);

        ResetStagePlayInfo(CurrentStageIndex);

        _resetTryWordHistory();

        initTutorialQuestionOrderIndexArray();
    }

    /// <summary>
    /// Fills the 100 slots with 0, 1, ..., n-1 repeated. With 3 words that gives 0,1,2,0,1,2,...,
    /// and slot 99 holds 0.
    /// </summary>
    private void initTutorialQuestionOrderIndexArray()
    {
        _questionOrderIndex = 0;
        _questionOrderIndexArray = new int[MaxQuestionNumberInStage];

        int idx = 0;
        for (int i = 0, max = MaxQuestionNumberInStage; i < max; ++i)
        {
            _questionOrderIndexArray[i] = idx++;
            if (_currentStageData.units.Length <= idx)
            {
                idx = 0;
            }
        }
    }

    /// <summary>
    /// The writing tutorial sets both category and stage to 50000, the first writing stage, and
    /// uses the same plain order. The current play record is not switched here.
    /// </summary>
    public void InitTutorialStageDataForWritingMode()
    {
        CurrentCategoryId = ThresholdWritingModeStageId;
        _currentStageId = GetStageIndexToStageId(0, CurrentCategoryId);
        _currentStageData = GetStageData(CurrentStageId);

        _resetTryWordHistory();

        initTutorialQuestionOrderIndexArray();
    }

   /// <summary>
   /// Ranking asks words in slot order; any other stage looks the question up in the weighted order
   /// array, which InitStageData or a tutorial init must have built.
   /// </summary>
   public int GetQuestionOrderIndexToQuestionIndex(int questionOrderIndex)
    {
        if (IsRankingStage(CurrentStageId))
        {
            return questionOrderIndex;
        }

        // ランダムに出題
        return _questionOrderIndexArray[questionOrderIndex];
    }

    public QuestionUnit GetUnitData(int questionOrderIndex)
    {
        int questionIndex = GetQuestionOrderIndexToQuestionIndex(questionOrderIndex);
        return _currentStageData.units[questionIndex];
    }

    // -----

    public QuestionUnits GetStageData(int stageId)
    {
        if (IsRankingStage(stageId))
        {
            // ランキングモードは、無作為に回すため、チェックしない。
            return null;
        }

        if (IsBrushUpStage(stageId))
        {
            // Brush-up ids have no table entry; their units are the history words that
            // CtrlWordDataHistory lists for that id.
            return CtrlWordDataHistory.GetInstance().GetWordDataHistoryQuestionUnits(stageId);
        }

        // Linear search by stageId. It returns null when no stage matches, which GetUnitNum turns
        // into 0.
        for (int i = 0; i < _data.stages.Length; ++i)
        {
            if (stageId == _data.stages[i].stageId)
            {
                return _data.stages[i];
            }
        }
        return null;
    }

    // データ内の配列上のIndexを返す。
    private int _stageIdToStageIndex(int stageId)
    {
        if (IsRankingStage(stageId))
        {
            // Ranking and brush-up ids double as their own index, which ResetStagePlayInfo relies
            // on.
            return stageId;
        }

        if (IsBrushUpStage(stageId))
        {
            return stageId;
        }

        // An id not found gives 0, the first stage's position.
        for (int i = 0; i < _data.stages.Length; ++i)
        {
            if (stageId == _data.stages[i].stageId)
            {
                return i;
            }
        }
        return 0;
    }

    // 指定カテゴリー内のステージ数
    //     現在解放されている、ステージ数ではない！
    public int GetStageNumberWithinCategory(int categoryId)
    {
        int stageNumberWithinCategory = 0;

        int beginCategoryId = categoryId;
        int nextCategoryId = _categoryTermId(categoryId);

        // Counts ids in the range from categoryId up to the next category's start. The break
        // assumes the table ascends by stageId, so with categories 0 and 1000, category 0 counts
        // its stages between 0 and 999.
        for (int i = 0; i < _data.stages.Length; ++i)
        {
            if (beginCategoryId > _data.stages[i].stageId)
            {
                continue;
            }

            if (nextCategoryId <= _data.stages[i].stageId)
            {
                break;
            }

            ++stageNumberWithinCategory;
        }

        return stageNumberWithinCategory;
    }

    // デバガー用に、引数でスイッチ指定できる様に含めてみる
    public bool CheckLockStage(int stageId)
    {
        if (SROptions.IsForceLockStageOff)
        {
            // ロックされていない
            return false;
        }

        // ステージ解放券を持っているか
        {
            if (CtrlSaveData.GetInstance().LoadPurchaseUnlockAllStageFreePass())
            {
                return false;
            }

            // 全部入りパック　または　サブスクリプションをお持ちか？
            if (CtrlSaveData.GetInstance().LoadPurchaseAllInPack())
            {
                return false;
            }
            else if (CtrlSaveData.GetInstance().LoadPurchaseSubscription())
            {
                return false;
            }
        }


        // Without a pass, a stage is locked while its play count is negative. _stagePlayInfos[i]
        // matches _data.stages[i] because InitStagePlayInfos builds them in that order, and an id
        // not in the table counts as locked.
        for (int i = 0; i < _data.stages.Length; ++i)
        {
            if (stageId == _data.stages[i].stageId)
            {
                if(0 > _stagePlayInfos[i]._playCount)
                {
                    // ロックされている
                    return true;
                }
                else
                {
                    // ロックされていない
                    return false;
                }
            }
        }

        // ロックされている
        return true;
    }

    // 引数のカテゴリーがロック中なら真
    public bool CheckLockCategory(int categoryId)
    {
        if (SROptions.IsForceLockCategoryOff)
        {
            // ロックされていない
            return false;
        }

        // ステージ解放券を持っているか
        {
            if (CtrlSaveData.GetInstance().LoadPurchaseUnlockAllStageFreePass())
            {
                return false;
            }

            // 全部入りパック　または　サブスクリプションをお持ちか？
            if (CtrlSaveData.GetInstance().LoadPurchaseAllInPack())
            {
                return false;
            }
            else if (CtrlSaveData.GetInstance().LoadPurchaseSubscription())
            {
                return false;
            }
        }

        // A category is locked exactly when its first stage, whose id equals the category id, is
        // locked. CheckLockStage repeats the pass checks.
        return CheckLockStage(categoryId);
    }

    /// <summary>
    /// Returns the exclusive end id of a category: the next category's start, or the category's own
    /// start plus 1000 for the last one. With starts 0, 1000, 2000 and 5000, category 2000 ends at
    /// 5000 and category 5000 at 6000.
    /// </summary>
    private int _categoryTermId(int categoryId)
    {
        int categoryIndex = _categoryIdToIndex(categoryId);
        int nextCategoryIndex = _getNextCategoryIndex(categoryId);
        if(categoryIndex == nextCategoryIndex)
        {
            return categoryId + TryWordCountMax;
        }
        return _categoryIdArray[nextCategoryIndex];
    }

    /// <summary>
    /// Index of the following category, or the same index for the last category, which
    /// _categoryTermId detects by comparing the two.
    /// </summary>
    private int _getNextCategoryIndex(int categoryId)
    {
        int index = _categoryIdToIndex(categoryId) + 1;
        if (_categoryIdArray.Length == index)
        {
            return index - 1;
        }
        return index;
    }

    /// <summary>
    /// Returns -1 when the id is not a category start.
    /// </summary>
    private int _categoryIdToIndex(int categoryId)
    {
        for (int max = _categoryIdArray.Length, idx = 0; idx < max; ++idx)
        {
            if (_categoryIdArray[idx] == categoryId)
            {
                return idx;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the start of the category that contains the id. With starts 0, 1000, 2000 and 5000,
    /// id 1500 gives 1000, and 7000 falls through to 5000.
    /// </summary>
    public int StageIdToCategoryId(int stageId)
    {
        int max = _categoryIdArray.Length;
        for (int idx = 0; idx < max; ++idx)
        {
            if (_categoryIdArray[idx] > stageId)
            {
                // The first start above the id ends the search, and the category is the one just
                // before it.
                return _categoryIdArray[idx - 1];
            }
        }

        return _categoryIdArray[max - 1];
    }

    // -----
    public string GetCurrentEnWord(int questionOrderIndex)
    {
        QuestionUnit unit = GetUnitData(questionOrderIndex);
        return unit.enWord;
    }

    public string GetCurrentJpWord(int questionOrderIndex, int jpWordIndex)
    {
        QuestionUnit unit = GetUnitData(questionOrderIndex);
        return unit.jpWords[jpWordIndex];
    }

    public int QuestionOrderIndex
    {
        get
        {
            return _questionOrderIndex;
        }
    }

    /// <summary>
    /// After slot 99 the next word comes from slot 0 again, so questioning can run past one full
    /// order.
    /// </summary>
    public void StepNextQuestionOrderIndex()
    {
        _questionOrderIndex++;
        if (_questionOrderIndexArray.Length <= _questionOrderIndex)
        {
            _questionOrderIndex = 0;
            Debug.Log("StepNextQuestionOrderIndex Reset!!");
        }
    }



    public int GetUnitNum()
    {
        return GetUnitNum(CurrentStageId);
    }

    /// <summary>
    /// Returns 0 for ranking and for unknown ids, since GetStageData gives null for them.
    /// </summary>
    public int GetUnitNum(int stageId)
    {
        QuestionUnits stageUnits = GetStageData(stageId);
        if (null == stageUnits)
        {
            return 0;
        }
        return stageUnits.units.Length;
    }

    public EnhancedUI.SmallList<DataScrollViewUnit> ViewDatas
    {
        get
        {
            return _viewDatas;
        }
    }

    private void _initDataScrollViewUnit()
    {
        _viewDatas = new EnhancedUI.SmallList<DataScrollViewUnit>();
    }

    /// <summary>
    /// CheckWordDataかどうか
    /// 設定に応じて記録チェックへの自動追加・自動削除を行う
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private bool _isCheckedWordData(DataScrollViewUnit data)
    {
        // Needs _stageIndex and _questionIndex already set on data. It first looks the word up in
        // the check list. If the word is listed and auto-delete is on, the result comes from
        // SetAutoCheckWordDel; if it is not listed and auto-add is on, from SetAutoCheckWordAdd.
        // Otherwise it is simply whether the word is listed.
        CtrlWordDataHistory ctrlWordDataHistory = CtrlWordDataHistory.GetInstance();

        // 記録チェック
        bool isCheckEnable = ctrlWordDataHistory.IsExistWordDataHistory(CtrlQuestion.StageIdCheckWordDataHistory, data._stageIndex, data._questionIndex);

        if(isCheckEnable)
        {
            // 記録されている場合は削除する
            if (CtrlSaveData.GetInstance().LoadAutoCheckWordDel())
            {
                isCheckEnable = ctrlWordDataHistory.SetAutoCheckWordDel(data);
            }
        }
        else
        {
            // 記録されていない場合は追加する
            if (CtrlSaveData.GetInstance().LoadAutoCheckWordAdd())
            {
                isCheckEnable = ctrlWordDataHistory.SetAutoCheckWordAdd(data);
            }
        }

        return isCheckEnable;
    }


    public EnhancedUI.SmallList<DataScrollViewUnit> GetDataScrollViewUnit()
    {
        return GetDataScrollViewUnit(CurrentStageId);
    }

    // 既存内容をdelete.	
    public EnhancedUI.SmallList<DataScrollViewUnit> GetDataScrollViewUnit(int stageId)
    {
        // Brush-up lists come from a history query; other stages list every unit in table order.
        // Both clear and refill the shared _viewDatas, so a list returned earlier changes as well.
        if(IsBrushUpStage(stageId))
        {
            return _getDataScrollViewUnitForBurshUp(stageId);
        }

        _viewDatas.Clear();

        QuestionUnits stageData = GetStageData(stageId);
        StagePlayInfo stagePlayInfo = GetStageIdToStagePlayInfo(stageId);
        for (int i = 0, max = GetUnitNum(stageId); i < max; ++i)
        {
            DataScrollViewUnit data = new DataScrollViewUnit();

            data._isResult = false;
            data._enWord = stageData.units[i].enWord;
            data._jpWord = stageData.units[i].jpWords[0];
            data._masterRate = GetStagePlayInfoWordMasterRate(stagePlayInfo, i);

            // データベース保存時にこの値を使用するため
            data._stageIndex = stageId;

            // 単語Index
            data._questionIndex = i;


            // 記録チェック用
            data._checkEnable = _isCheckedWordData(data);



            _viewDatas.Add(data);
        }

        return _viewDatas;
    }

    // 復習ステージ用
    private EnhancedUI.SmallList<DataScrollViewUnit> _getDataScrollViewUnitForBurshUp(int stageId)
    {
        _viewDatas.Clear();

        GameSystem.EMode mode = GameSystem.GetInstance().Mode;

        // Each row comes from CtrlWordDataHistory for this brush-up id and carries the stage id
        // and question index it was first asked under.
        List<CtrlWordDataHistory.ItemWordDataHistory> resultList = CtrlWordDataHistory.GetInstance().GetQueryListItemCheckWordDataHistory(stageId);

        for (int i = 0, max = resultList.Count; i < max; ++i)
        {
            DataScrollViewUnit data = new DataScrollViewUnit();

            data._isResult = false;
            data._enWord = resultList[i].questionUnit.enWord;
            data._jpWord = resultList[i].questionUnit.jpWords[0];

            // データベース保存時にこの値を使用するため
            data._stageIndex = resultList[i].stageIndex;

            // 単語Index
            data._questionIndex = resultList[i].questionIndex;

            // Mastery is read from the original stage's record, not the brush-up one.
            StagePlayInfo stagePlayInfo = GetStageIdToStagePlayInfo(data._stageIndex);
            data._masterRate = GetStagePlayInfoWordMasterRate(stagePlayInfo, data._questionIndex);

            // 記録チェック用
            data._checkEnable = _isCheckedWordData(data);

            _viewDatas.Add(data);
        }

        return _viewDatas;
    }

    /// <summary>
    /// Builds result rows from the answer log in the order answered and skips entries rated kNone.
    /// For normal and exam stages the rows are also handed to SetRecordWordDataHistoryStage.
    /// </summary>
    public EnhancedUI.SmallList<DataScrollViewUnit> GetResultDataScrollViewUnit()
    {
        _viewDatas.Clear();

        int tryWordIndex = 0;

        int questionIndex = 0;
        string enWord = string.Empty;
        string jpWord = string.Empty;
        WordResultRating resultRating = WordResultRating.kNone;
        int missCharNumber = 0;
        int stageIndex = 0;


        StagePlayInfo stagePlayInfo = CurrentStagePlayInfo;


        // questionIndex starts at 0 only to enter the loop; the -1 that GetTryWordHistory returns
        // past the last entry ends it.
        while (0 <= questionIndex)
        {
            questionIndex = GetTryWordHistory(tryWordIndex, out enWord, out jpWord, out resultRating, out missCharNumber, out stageIndex);

            if (0 <= questionIndex)
            {
                if (resultRating != WordResultRating.kNone)
                {
                    // In brush-up stages each logged id holds the original stage, so the record is
                    // looked up per row. Otherwise the current record serves every row.
                    if (IsBrushUpStage(CurrentStageId))
                    {
                        stagePlayInfo = GetStageIdToStagePlayInfo(stageIndex);
                    }

                    DataScrollViewUnit data = new DataScrollViewUnit();
                    data._isResult = true;
                    data._questionIndex = questionIndex;
                    data._enWord = enWord;
                    data._jpWord = jpWord;
                    data._resultRating = resultRating;
                    data._masterRate = GetStagePlayInfoWordMasterRate(stagePlayInfo, questionIndex);
                    data._missCharNumber = missCharNumber;

                    // データベース保存時にこの値を使用するため
                    data._stageIndex = stageIndex;


                    // 記録チェック用
                    data._checkEnable = _isCheckedWordData(data);

                    _viewDatas.Add(data);
                }
                // Advances for kNone entries too, so the loop always reaches the end of the log.
                tryWordIndex++;
            }
        }

        // 復習ステージ時には更新しない。
        if (false == IsBrushUpStage())
        {
            // Brush-up results are not written back into the record list.
            CtrlWordDataHistory.GetInstance().SetRecordWordDataHistoryStage(_viewDatas);
        }

        return _viewDatas;
    }

    /// <summary>
    /// リザルト#.画面に表示されたリストの、_checkEnable値を更新
    /// checkWordなどの、checkEnableが影響を与えるボタンを押した際に呼び出して使用
    /// </summary>
    /// <param name="changedData">checkEnableを変更したデータを入れる</param>
    public void RefreshResultDataScrollViewUnitsCheckEnable(DataScrollViewUnit changedData)
    {
        for (int i = 0; i < _viewDatas.Count; i++)
        {
            DataScrollViewUnit item = _viewDatas[i];

            // Matches on stage id and question index, so every row of a word answered several
            // times gets the new flag.
            if (item._stageIndex == changedData._stageIndex && item._questionIndex == changedData._questionIndex)
            {
                item._checkEnable = changedData._checkEnable;
            }
        }

    }

    /// <summary>
    /// Sorts a copy and then refills _viewDatas in place. Array.Sort is not stable, so rows with
    /// equal keys may change places. An order not handled below leaves the rows as they were.
    /// </summary>
    public EnhancedUI.SmallList<DataScrollViewUnit> GetSortedDataScrollViewUnit(ObjMenuViewUnits.ESortOrder sortOrder)
    {
        // _viewDatasのコピー
        DataScrollViewUnit[] copy = new DataScrollViewUnit[_viewDatas.Count];
        for (int i = 0; i < _viewDatas.Count; ++i)
        {
            copy[i] = _viewDatas[i];
        }


        switch (sortOrder)
        {
            // 123456
            case ObjMenuViewUnits.ESortOrder.Normal:
                // Orders by question index only, so rows from different stages with the same index
                // end up next to each other.
                Array.Sort(copy, delegate (DataScrollViewUnit a, DataScrollViewUnit b)
                {
                    return a._questionIndex.CompareTo(b._questionIndex);
                });
                break;

            // 昇順
            case ObjMenuViewUnits.ESortOrder.MasterRateAsc:
                Array.Sort(copy, delegate (DataScrollViewUnit a, DataScrollViewUnit b)
                {
                    return a._masterRate.CompareTo(b._masterRate);
                });
                break;

            // 降順
            case ObjMenuViewUnits.ESortOrder.MasterRateDec:
                Array.Sort(copy, delegate (DataScrollViewUnit a, DataScrollViewUnit b)
                {
                    return b._masterRate.CompareTo(a._masterRate);
                });
                break;

            // apple orange
            case ObjMenuViewUnits.ESortOrder.AlphabetAsc:
                Array.Sort(copy, delegate (DataScrollViewUnit a, DataScrollViewUnit b)
                {
                    // Compares only the first letter after lowering its case: "Apple" and
                    // "avocado" tie, and "banana" sorts after both.
                    return (Char.ToLower(a._enWord[0]) - Char.ToLower(b._enWord[0]));
                });
                break;

            // orange apple
            case ObjMenuViewUnits.ESortOrder.AlphabetDec:
                Array.Sort(copy, delegate (DataScrollViewUnit a, DataScrollViewUnit b)
                {
                    return (Char.ToLower(b._enWord[0]) - Char.ToLower(a._enWord[0]));
                });
                break;

            // Good, Normal, None, Bad の順
            case ObjMenuViewUnits.ESortOrder.CorrectAsc:
                Array.Sort(copy, delegate (DataScrollViewUnit a, DataScrollViewUnit b)
                {
                    // Descending by numeric value, which gives Good 2, Normal 1, None 0, Bad -1.
                    return b._resultRating.CompareTo(a._resultRating);
                });
                break;

            // Bad, None, Normal, Good の順
            case ObjMenuViewUnits.ESortOrder.CorrectDec:
                Array.Sort(copy, delegate (DataScrollViewUnit a, DataScrollViewUnit b)
                {
                    return a._resultRating.CompareTo(b._resultRating);
                });
                break;
        }


        // リスト入れ直し
        _viewDatas.Clear();
        for (int i = 0; i < copy.Length; ++i)
        {
            _viewDatas.Add(copy[i]);
        }

        return _viewDatas;
    }

    /// <summary>
    /// The stage id is everything above the low 8 bits: 776 gives 3.
    /// </summary>
    public int GetWordUniqueIdToStageId(int wordUniqueId)
    {
        return wordUniqueId >> 8;
    }

    /// <summary>
    /// The low 8 bits hold the question index 0..255, so 776 gives 8.
    /// </summary>
    public int GetWordUniqueIdToUnitId(int wordUniqueId)
    {
        return wordUniqueId & 0x00FF;
    }

    /// <summary>
    /// Packs stage and question into one int: stage 3, unit 8 gives 3 * 256 + 8 = 776. unitId must
    /// stay below 256 to decode back unchanged.
    /// </summary>
    public int GetQuestionDataToWordUniqueId(int stageId, int unitId)
    {
        return (stageId << 8) | unitId;
    }

    /// <summary>
    /// Goes through GetStageData, so brush-up ids resolve to history lists and table ids to table
    /// stages.
    /// </summary>
    public QuestionUnit GetWordUniqueIdToQuestionUnit(int wordUniqueId)
    {
        int stageId = GetWordUniqueIdToStageId(wordUniqueId);
        int unitId = GetWordUniqueIdToUnitId(wordUniqueId);

        QuestionUnits stageData = GetStageData(stageId);
        return stageData.units[unitId];
    }

    // ----- StagePlayInfo
    public StagePlayInfo[] StagePlayInfos
    {
        get
        {
            return _stagePlayInfos;
        }
        set
        {
            _stagePlayInfos = value;
        }
    }

    public StagePlayInfo CurrentStagePlayInfo
    {
        get
        {
            return _currentStagePlayInfo;
        }
    }

    /// <summary>
    /// Position in _brushUpStageIds, or -1 for any other id.
    /// </summary>
    private int getBrushUpStageIdToIndex(int brushUpStageId)
    {
        for(int i = 0; i < _brushUpStageIds.Length; ++i)
        {
            if(brushUpStageId == _brushUpStageIds[i])
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// _brushUpStagePlayInfos is built in the same order as _brushUpStageIds, so the position
    /// carries over.
    /// </summary>
    private StagePlayInfo getBrushUpStagePlayInfo(int brushUpStageId)
    {
        int idx = getBrushUpStageIdToIndex(brushUpStageId);
        return _brushUpStagePlayInfos[idx];
    }

    // ----- 
    // Titleシーン遷移時に呼び出し。
    // Saveデータがない場合に、DefaultData作る場合は変更必要
    public void InitStagePlayInfos()
    {
        // One record per table stage at the same position. Before the save-data load each holds
        // only its id, while the ranking and brush-up records get full defaults first.
        _stagePlayInfos = new StagePlayInfo[_data.stages.Length];

        for (int i = 0; i < _data.stages.Length; ++i)
        {
            _stagePlayInfos[i] = new StagePlayInfo();
            _stagePlayInfos[i]._stageId = _data.stages[i].stageId;
        }

        // The ranking record lives outside _stagePlayInfos, with stage id -1.
        _rankingStagePlayInfo = new StagePlayInfo();
        InitStagePlayInfo(_rankingStagePlayInfo);
        _rankingStagePlayInfo._stageId = StageIdRanking;

        // One record per brush-up id, in the order of _brushUpStageIds.
        _brushUpStagePlayInfos = new StagePlayInfo[_brushUpStageIds.Length];

        for(int i = 0; i < _brushUpStageIds.Length; ++i)
        {
            _brushUpStagePlayInfos[i] = new StagePlayInfo();
            InitStagePlayInfo(_brushUpStagePlayInfos[i]);
            _brushUpStagePlayInfos[i]._stageId = _brushUpStageIds[i];
        }

        // DBからプレイ情報を読み出す。
        CtrlSaveData.GetInstance().LoadStagePlayInfos(_stagePlayInfos, _rankingStagePlayInfo, _brushUpStagePlayInfos);

        // 各カテゴリーの先頭ステージはいつでも挑戦可能
        ForceTargetStageIdOpenLock(0);
        // These first-stage ids must exist in the table. Opening only raises a negative play count
        // to 0, so loaded progress is kept.
        ForceTargetStageIdOpenLock(1000);
        ForceTargetStageIdOpenLock(2000);
        ForceTargetStageIdOpenLock(5000);

        // WritingMode用の各カテゴリーの先頭ステージもいつでも挑戦可能
        ForceTargetStageIdOpenLock(ThresholdWritingModeStageId);
        ForceTargetStageIdOpenLock(51000);
        ForceTargetStageIdOpenLock(52000);
        ForceTargetStageIdOpenLock(55000);


        // Allocates the answer log arrays; InitStageData and the tutorial inits only reset them,
        // so this must have run first.
        _initTryWordHistory();
    }

    /// <summary>
    /// Saves the current record and, for a brush-up stage, each original stage cached by
    /// CtrlWordDataHistory, since brush-up answers are counted on those stages.
    /// </summary>
    public void SaveStagePlayInfo()
    {
        // ステージのインデックスで保存
        CtrlSaveData.GetInstance().SaveStagePlayInfo(_currentStagePlayInfo);

        int stageId = _currentStagePlayInfo._stageId;
        if (IsBrushUpStage(stageId))
        {
            List<int> originalStages = CtrlWordDataHistory.GetInstance().ChachedWordOriginalStages;
            foreach (var originalStage in originalStages)
            {
                StagePlayInfo originalStagePlayInfo = GetStageIdToStagePlayInfo(originalStage);
                CtrlSaveData.GetInstance().SaveStagePlayInfo(originalStagePlayInfo);
            }
        }
    }


    public void SaveStagePlayInfoRefNormalStagesOrExamStage()
    {
        SaveStagePlayInfoRefNormalStagesOrExamStage(_currentStagePlayInfo);
    }

    /// <summary>
    /// Saves the records linked to this one: a normal stage's exam, or an exam's four normal
    /// stages, so exam 9 saves 5, 6, 7 and 8. Brush-up records recurse through each cached original
    /// stage, and ranking saves nothing. The record passed in is not itself saved.
    /// </summary>
    public void SaveStagePlayInfoRefNormalStagesOrExamStage(StagePlayInfo stagePlayInfo)
    {
        int stageId = stagePlayInfo._stageId;
        if (IsRankingStage(stageId))
        {
            return;
        }

        if (IsBrushUpStage(stageId))
        {
            List<int> originalStages = CtrlWordDataHistory.GetInstance().ChachedWordOriginalStages;
            foreach (var originalStage in originalStages)
            {
                StagePlayInfo originalStagePlayInfo = GetStageIdToStagePlayInfo(originalStage);
                SaveStagePlayInfoRefNormalStagesOrExamStage(originalStagePlayInfo);
            }

            return;
        }

        if (IsNormalStage(stageId))
        {
            int examStageId = GetStageIdToExamStageId(stageId);
            StagePlayInfo examStagePlayInfo = GetStageIdToStagePlayInfo(examStageId);
            CtrlSaveData.GetInstance().SaveStagePlayInfo(examStagePlayInfo);
        }
        else
        {
            // Exam id minus 4 is the first normal stage of its group of five.
            int normalStageId = stageId - 4;

            for (int i = 0; i < 4; ++i)
            {
                StagePlayInfo normalStagePlayInfo = GetStageIdToStagePlayInfo(normalStageId);
                CtrlSaveData.GetInstance().SaveStagePlayInfo(normalStagePlayInfo);
                normalStageId += 1;
            }
        }
    }

    /// <summary>
    /// Picks the current record by array index. Ranking and brush-up ids are passed as their own
    /// index and select their separate records.
    /// </summary>
    public void ResetStagePlayInfo(int stageIndex)
    {
        if (IsRankingStage(stageIndex))
        {
            _currentStagePlayInfo = _rankingStagePlayInfo;
            return;
        }

        if (IsBrushUpStage(stageIndex))
        {
            _currentStagePlayInfo = getBrushUpStagePlayInfo(stageIndex);
            return;
        }

        // StagePlayInfos[i] is the record of _data.stages[i].
        _currentStagePlayInfo = StagePlayInfos[stageIndex];
    }

    /// <summary>
    /// Linear search by id; returns null when no table stage has that id.
    /// </summary>
    private StagePlayInfo GetStageIdToStagePlayInfo(int stageId)
    {
        if (IsRankingStage(stageId))
        {
            return _rankingStagePlayInfo;
        }

        if (IsBrushUpStage(stageId))
        {
            return getBrushUpStagePlayInfo(stageId);
        }

        for (int i = 0; i < _stagePlayInfos.Length; ++i)
        {
            if (stageId == _stagePlayInfos[i]._stageId)
            {
                return _stagePlayInfos[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Opens a stage by raising a negative play count to 0; a played stage keeps its count.
    /// </summary>
    public void ForceTargetStageIdOpenLock(int stageId)
    {
        if (IsRankingStage(stageId))
        {
            return;
        }

        StagePlayInfo stagePlayInfo = GetStageIdToStagePlayInfo(stageId);

        if (0 > stagePlayInfo._playCount)
        {
            stagePlayInfo._playCount = 0;
        }
    }

    /// <summary>
    /// Looks at the next record in table order. OpenNextStageId is set whenever a next stage
    /// exists, even one already open. True is returned only when that stage was locked and has now
    /// been opened and saved.
    /// </summary>
    public bool ForceNextStageOpenLock()
    {
        if (IsRankingStage(CurrentStageIndex))
        {
            return false;
        }

        if (IsBrushUpStage(CurrentStageIndex))
        {
            return false;
        }

        int nextStageIndex = CurrentStageIndex + 1;
        if (nextStageIndex >= _stagePlayInfos.Length)
        {
            return false;
        }

        StagePlayInfo stagePlayInfo = _stagePlayInfos[nextStageIndex];

        // The entry with id 50000 is the first writing stage, so reading progress never opens it
        // from here.
        if(stagePlayInfo._stageId == ThresholdWritingModeStageId)
        {
            // カテゴリー終端
            return false;
        }

        // Recorded before the open test, so callers see the next id even when nothing new opened.
        _openNextStageId = stagePlayInfo._stageId;

        if (0 <= stagePlayInfo._playCount)
        {
            return false;
        }

        ForceTargetStageIdOpenLock(_openNextStageId);

        CtrlSaveData.GetInstance().SaveStagePlayInfo(stagePlayInfo);

        return true;
    }

    /// <summary>
    /// Returns the next stage id in table order, or -1 (the ranking id) when there is none: at the
    /// table end, for ranking or brush-up, or when the next id starts the next category. The
    /// brush-up test reads CurrentStageIndex rather than the argument.
    /// </summary>
    public int GetNextStageId(int stageIndex)
    {
        if (IsRankingStage(stageIndex))
        {
            return StageIdRanking;
        }

        if (IsBrushUpStage(CurrentStageIndex))
        {
            return StageIdRanking;
        }

        int nextStageIndex = stageIndex + 1;
        if (null == _stagePlayInfos)
        {
            return StageIdRanking;
        }
        if (nextStageIndex >= _stagePlayInfos.Length)
        {
            return StageIdRanking;
        }

        StagePlayInfo nextStagePlayInfo = _stagePlayInfos[nextStageIndex];
        int stageId = nextStagePlayInfo._stageId;
        // Computed from the current category, so the next id is compared against the start of the
        // category after it.
        int categoryTerm = _categoryTermId(CurrentCategoryId);

        if (stageId == categoryTerm)
        {
            return CtrlQuestion.StageIdRanking;
        }

        return stageId;
    }

    public bool IsAlreadyClearCurrentStage()
    {
        return IsAlreadyClearStage(CurrentStageId);
    }

    /// <summary>
    /// Cleared means the best score reaches CtrlScore.LockOpenStarNum stars.
    /// </summary>
    public bool IsAlreadyClearStage(int stageId)
    {
        int maxStarNum = GetStagePlayInfoMaxStarNum(stageId);
        if (CtrlScore.LockOpenStarNum <= maxStarNum)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Resets a record to defaults, with the category taken from whatever _stageId the record holds
    /// at the time of the call.
    /// </summary>
    public void InitStagePlayInfo(StagePlayInfo stagePlayInfo)
    {
        stagePlayInfo._isLoad = false;
        stagePlayInfo._categoryId = StageIdToCategoryId(stagePlayInfo._stageId);
        // A negative count means locked, as read by CheckLockStage and ForceTargetStageIdOpenLock.
        stagePlayInfo._playCount = -1;
        stagePlayInfo._highScore = 0;
        stagePlayInfo._masterRate = 0;
        stagePlayInfo._lastPlayDate = string.Empty;
        stagePlayInfo._scoreHistory = new int[20];
        for (int i = 0; i < 20; ++i)
        {
            stagePlayInfo._scoreHistory[i] = -1;
        }

        stagePlayInfo._tryCounts = new int[MaxQuestionNumberInStage];
        stagePlayInfo._goodCounts = new int[MaxQuestionNumberInStage];
        stagePlayInfo._normalCounts = new int[MaxQuestionNumberInStage];
        stagePlayInfo._badCounts = new int[MaxQuestionNumberInStage];
        for (int i = 0; i < MaxQuestionNumberInStage; ++i)
        {
            stagePlayInfo._tryCounts[i] = 0;
            stagePlayInfo._goodCounts[i] = 0;
            stagePlayInfo._normalCounts[i] = 0;
            stagePlayInfo._badCounts[i] = 0;
        }
    }

    /// <summary>
    /// Ranking and brush-up records are left alone; brush-up answers reach the original stages
    /// through _copyStagePlayInfoWordDataBrushUpStage. Indexes past 99 are clamped into the last
    /// slot.
    /// </summary>
    public void AddStagePlayInfoWordTryCount(StagePlayInfo stagePlayInfo, int questionIndex)
    {
        if (IsRankingStage(stagePlayInfo._stageId))
        {
            return;
        }

        if (IsBrushUpStage(stagePlayInfo._stageId))
        {
            return;
        }

        if (questionIndex >= stagePlayInfo._tryCounts.Length)
        {
            questionIndex = stagePlayInfo._tryCounts.Length - 1;
        }
        stagePlayInfo._tryCounts[questionIndex] += 1;
    }

    public void AddStagePlayInfoWordTryCount(int questionIndex)
    {
        AddStagePlayInfoWordTryCount(CurrentStagePlayInfo, questionIndex);
    }

    /// <summary>
    /// Same rules as the try count: ranking and brush-up records are skipped, and the index is
    /// clamped to the last slot.
    /// </summary>
    public void AddStagePlayInfoWordGoodCount(StagePlayInfo stagePlayInfo, int questionIndex)
    {
        if (IsRankingStage(stagePlayInfo._stageId))
        {
            return;
        }

        if (IsBrushUpStage(stagePlayInfo._stageId))
        {
            return;
        }

        if (questionIndex >= stagePlayInfo._goodCounts.Length)
        {
            questionIndex = stagePlayInfo._goodCounts.Length - 1;
        }
        stagePlayInfo._goodCounts[questionIndex] += 1;
    }

    public void AddStagePlayInfoWordGoodCount(int questionIndex)
    {
        AddStagePlayInfoWordGoodCount(CurrentStagePlayInfo, questionIndex);
    }

    public void AddStagePlayInfoWordNormalCount(StagePlayInfo stagePlayInfo, int questionIndex)
    {
        if (IsRankingStage(stagePlayInfo._stageId))
        {
            return;
        }

        if (IsBrushUpStage(stagePlayInfo._stageId))
        {
            return;
        }

        if (questionIndex >= stagePlayInfo._normalCounts.Length)
        {
            questionIndex = stagePlayInfo._normalCounts.Length - 1;
        }
        stagePlayInfo._normalCounts[questionIndex] += 1;
    }

    public void AddStagePlayInfoWordNormalCount(int questionIndex)
    {
        AddStagePlayInfoWordNormalCount(CurrentStagePlayInfo, questionIndex);
    }

    public void AddStagePlayInfoWordBadCount(StagePlayInfo stagePlayInfo, int questionIndex)
    {
        if (IsRankingStage(stagePlayInfo._stageId))
        {
            return;
        }

        if (IsBrushUpStage(stagePlayInfo._stageId))
        {
            return;
        }

        if (questionIndex >= stagePlayInfo._badCounts.Length)
        {
            questionIndex = stagePlayInfo._badCounts.Length - 1;
        }
        stagePlayInfo._badCounts[questionIndex] += 1;
    }

    public void AddStagePlayInfoWordBadCount(int questionIndex)
    {
        AddStagePlayInfoWordBadCount(CurrentStagePlayInfo, questionIndex);
    }

    /// <summary>
    /// Brush-up rows are redirected to the original stage's record and question. The rate is 30 *
    /// good + 10 * normal - 10 * bad, clamped to 0..100: 4 good give 120, shown as 100, and 1 good
    /// with 5 bad give -20, shown as 0.
    /// </summary>
    public int GetStagePlayInfoWordMasterRate(StagePlayInfo stagePlayInfo, int questionIndex)
    {
        int stageId = stagePlayInfo._stageId;

        if (IsRankingStage(stageId))
        {
            return 0;
        }

        if (IsBrushUpStage(stageId))
        {
            int originalStageId = 0;
            int originalStageQuestionIndex = 0;
            CtrlWordDataHistory.GetInstance().GetOriginalStageIdAndQuestionIndex(stageId, questionIndex, out originalStageId, out originalStageQuestionIndex);
            stagePlayInfo = GetStageIdToStagePlayInfo(originalStageId);
            questionIndex = originalStageQuestionIndex;
        }

        int rate = 0;
        if (questionIndex >= stagePlayInfo._badCounts.Length)
        {
            questionIndex = stagePlayInfo._badCounts.Length - 1;
        }
        rate += WordMasterRateBaseValueBad * stagePlayInfo._badCounts[questionIndex];
        rate += WordMasterRateBaseValueGood * stagePlayInfo._goodCounts[questionIndex];
        rate += WordMasterRateBaseValueNormal * stagePlayInfo._normalCounts[questionIndex];

        if (0 >= rate)
        {
            rate = 0;
        }
        if (MaxQuestionNumberInStage <= rate)
        {
            rate = MaxQuestionNumberInStage;
        }
        
        return rate;
    }

    /// <summary>
    /// With reset true, all three counts become 0 and the rate is 0. With false, the good count
    /// becomes 10 and the others 0, so the rate is 300, capped to 100.
    /// </summary>
    public void ResetStagePlayInfoWordMasterRate(StagePlayInfo stagePlayInfo, int questionIndex, bool reset)
    {
        if (IsRankingStage(stagePlayInfo._stageId))
        {
            return;
        }

        if (reset)
        {
            stagePlayInfo._badCounts[questionIndex] = 0;
            stagePlayInfo._goodCounts[questionIndex] = 0;
            stagePlayInfo._normalCounts[questionIndex] = 0;
        }
        else
        {
            stagePlayInfo._badCounts[questionIndex] = 0;
            stagePlayInfo._goodCounts[questionIndex] = WordMasterRateBaseValueNormal;
            stagePlayInfo._normalCounts[questionIndex] = 0;
        }
    }

    /// <summary>
    /// Applies to every word in the stage's units; for a brush-up record that is the length of its
    /// history list.
    /// </summary>
    public void ResetStagePlayInfoStageMasterRate(StagePlayInfo stagePlayInfo, bool reset)
    {
        if (IsRankingStage(stagePlayInfo._stageId))
        {
            return;
        }

        QuestionUnits stageData = GetStageData(stagePlayInfo._stageId);
        for (int i = 0, max = stageData.units.Length; i < max; ++i)
        {
            ResetStagePlayInfoWordMasterRate(stagePlayInfo, i, reset);
        }
    }

    public void ResetStagePlayInfoStageMasterRate(bool reset)
    {
        ResetStagePlayInfoStageMasterRate(CurrentStagePlayInfo, reset);
    }

    /// <summary>
    /// Stage mastery is the integer mean of the word rates, so 100, 50 and 0 give 150 / 3 = 50.
    /// Ranking returns the overall mean instead.
    /// </summary>
    public int CalcStagePlayInfoStageMasterRate(StagePlayInfo stagePlayInfo)
    {
        if (IsRankingStage(stagePlayInfo._stageId))
        {
            return GetTotalMasterRate();
        }

        int totalRate = 0;
        QuestionUnits stageData = GetStageData(stagePlayInfo._stageId);
        int unitNum = stageData.units.Length;

        for (int i = 0; i < unitNum; ++i)
        {
            totalRate += GetStagePlayInfoWordMasterRate(stagePlayInfo, i);
        }

        totalRate = totalRate / unitNum;
        return totalRate;
    }

    public void UpdateStagePlayInfoStageMasterRate(StagePlayInfo stagePlayInfo)
    {
        // Stores the recomputed mean; the GetStagePlayInfoStageMasterRate overloads only read this
        // stored value.
        stagePlayInfo._masterRate = CalcStagePlayInfoStageMasterRate(stagePlayInfo);
    }

    /// <summary>
    /// For brush-up stages, the brush-up record and every cached original stage are recomputed.
    /// </summary>
    public void UpdateStagePlayInfoStageMasterRate()
    {
        if (IsBrushUpStage(CurrentStageId))
        {
            UpdateStagePlayInfoStageMasterRate(CurrentStagePlayInfo);

            List<int> originalStages = CtrlWordDataHistory.GetInstance().ChachedWordOriginalStages;
            foreach (var originalStage in originalStages)
            {
                StagePlayInfo originalStagePlayInfo = GetStageIdToStagePlayInfo(originalStage);
                UpdateStagePlayInfoStageMasterRate(originalStagePlayInfo);
            }
        }
        else
        {
            UpdateStagePlayInfoStageMasterRate(CurrentStagePlayInfo);
        }
    }

    public int GetStagePlayInfoStageMasterRate()
    {
        return GetStagePlayInfoStageMasterRate(CurrentStagePlayInfo);
    }

    public int GetStagePlayInfoStageMasterRate(StagePlayInfo stagePlayInfo)
    {
        return stagePlayInfo._masterRate;
    }

    public int GetStagePlayInfoStageMasterRate(int stageId)
    {
        if (IsRankingStage(stageId))
        {
            return GetStagePlayInfoStageMasterRate(_rankingStagePlayInfo);
        }

        StagePlayInfo stagePlayInfo = GetStageIdToStagePlayInfo(stageId);
        return GetStagePlayInfoStageMasterRate(stagePlayInfo);
    }

    // カテゴリーの習熟度を返す
    public int GetCategoryTotalMasterRate(int categoryId)
    {
        // Averages the stored stage rates of records whose _categoryId matches, rounding up and
        // capping at 100. 50, 50 and 51 give 151 / 3 = 50.33, reported as 51.
        float totalRate = 0;
        int unitNum = 0;

        for (int i = 0; i < _stagePlayInfos.Length; ++i)
        {
            if (categoryId != _stagePlayInfos[i]._categoryId)
            {
                continue;
            }

            totalRate += GetStagePlayInfoStageMasterRate(_stagePlayInfos[i]);
            ++unitNum;
        }

        Debug.Log("GetCategoryTotalMasterRate categoryId:" + categoryId);
        return _totalRateToRate(totalRate, unitNum);
    }

    /// <summary>
    /// Same rounding and cap over every table stage; the ranking and brush-up records are not
    /// included.
    /// </summary>
    public int GetTotalMasterRate()
    {
        float totalRate = 0;
        for (int i = 0; i < _stagePlayInfos.Length; ++i)
        {
            totalRate += GetStagePlayInfoStageMasterRate(_stagePlayInfos[i]);
        }
        Debug.Log("GetTotalMasterRate");
        return _totalRateToRate(totalRate, _stagePlayInfos.Length);
    }

    /// <summary>
    /// Float mean rounded up by Math.Ceiling and capped at 100 before it is cast to int.
    /// </summary>
    private int _totalRateToRate(float total, int unitNum)
    {
        float totalRate = 0;

        totalRate = total / unitNum;
        totalRate = (float)Math.Ceiling(totalRate);

        if (100 < totalRate)
        {
            totalRate = 100;
        }

        Debug.Log("_totalRateToRate total:" + total + " unitNum:" + unitNum + " result:" + totalRate);
        return (int)totalRate;
    }

    public int GetStagePlayInfoHighScore(StagePlayInfo stagePlayInfo)
    {
        return stagePlayInfo._highScore;
    }

    public int GetStagePlayInfoHighScore()
    {
        return GetStagePlayInfoHighScore(CurrentStagePlayInfo);
    }

    public int GetStagePlayInfoHighScore(int stageId)
    {
        if (IsRankingStage(stageId))
        {
            return GetStagePlayInfoHighScore(_rankingStagePlayInfo);
        }

        StagePlayInfo stagePlayInfo = GetStageIdToStagePlayInfo(stageId);
        return GetStagePlayInfoHighScore(stagePlayInfo);
    }

    public int GetRankingStagePlayInfoHighScore()
    {
        return GetStagePlayInfoHighScore(CtrlQuestion.StageIdRanking);
    }

    /// <summary>
    /// CtrlScore turns the best score into a star count.
    /// </summary>
    public int GetStagePlayInfoMaxStarNum(StagePlayInfo stagePlayInfo)
    {
        int score = GetStagePlayInfoHighScore(stagePlayInfo);
        return CtrlScore.GetInstance().GetStarNum(score);
    }

    public int GetStagePlayInfoMaxStarNum(int stageId)
    {
        if (IsRankingStage(stageId))
        {
            return GetStagePlayInfoMaxStarNum(_rankingStagePlayInfo);
        }

       StagePlayInfo  stagePlayInfo = GetStageIdToStagePlayInfo(stageId);
        return GetStagePlayInfoMaxStarNum(stagePlayInfo);
    }
    
    /// <summary>
    /// Raises the high score if it is beaten, then stores the score in the first empty (-1) slot.
    /// When all 20 slots are used, entries shift one place left, the oldest is dropped and the new
    /// score goes last.
    /// </summary>
    public void AddStagePlayInfoScoreHistory(StagePlayInfo stagePlayInfo, int score)
    {
        if (stagePlayInfo._highScore < score)
        {
            stagePlayInfo._highScore = score;
        }

        for (int i = 0; i < stagePlayInfo._scoreHistory.Length; ++i)
        {
            if (0 > stagePlayInfo._scoreHistory[i])
            {
                stagePlayInfo._scoreHistory[i] = score;
                return;
            }
        }

        // Shift for a full history: slots 1..19 move to 0..18, leaving slot 19 for the new score.
        for (int i = 0; i < stagePlayInfo._scoreHistory.Length - 1; ++i)
        {
            stagePlayInfo._scoreHistory[i] = stagePlayInfo._scoreHistory[i + 1];
        }
        stagePlayInfo._scoreHistory[stagePlayInfo._scoreHistory.Length - 1] = score;
    }

    public void AddStagePlayInfoScoreHistory(int score)
    {
        AddStagePlayInfoScoreHistory(CurrentStagePlayInfo, score);
    }

    public int[] GetStagePlayInfoScoreHistory(StagePlayInfo stagePlayInfo)
    {
        return stagePlayInfo._scoreHistory;
    }

    public int[] GetStagePlayInfoScoreHistory()
    {
        return GetStagePlayInfoScoreHistory(CurrentStagePlayInfo);
    }

    public void ResetStagePlayInfoPlayCount(StagePlayInfo stagePlayInfo)
    {
        stagePlayInfo._playCount = 0;
    }

    public void ResetStagePlayInfoPlayCount(int score)
    {
        ResetStagePlayInfoPlayCount(CurrentStagePlayInfo);
    }

    /// <summary>
    /// A locked record at -1 reaches 0 on its first increment, which already counts as open.
    /// </summary>
    public void AddStagePlayInfoPlayCount(StagePlayInfo stagePlayInfo)
    {
        stagePlayInfo._playCount++;
    }

    public void AddStagePlayInfoPlayCount()
    {
        AddStagePlayInfoPlayCount(CurrentStagePlayInfo);
    }

    public int GetStagePlayInfoPlayCount(int stageId)
    {
        StagePlayInfo stagePlayInfo = GetStageIdToStagePlayInfo(stageId);

        return stagePlayInfo._playCount;
    }

    public void UpdateStagePlayInfoLastPlayDate()
    {
        UpdateStagePlayInfoLastPlayDate(CurrentStagePlayInfo);
    }

    /// <summary>
    /// Stored with DateTime's default string form for the current culture;
    /// GetStagePlayInfoLastPlayDate reads it back with DateTime.Parse.
    /// </summary>
    public void UpdateStagePlayInfoLastPlayDate(StagePlayInfo stagePlayInfo)
    {
        DateTime dt = DateTime.Now;
        stagePlayInfo._lastPlayDate = dt.ToString();
    }

    /// <summary>
    /// An empty string means the stage was never played; otherwise the date is shown as yyyy/MM/dd.
    /// </summary>
    public string GetStagePlayInfoLastPlayDate(StagePlayInfo stagePlayInfo)
    {
        if (string.Empty == stagePlayInfo._lastPlayDate)
        {
            return string.Empty;
        }

        return DateTime.Parse(stagePlayInfo._lastPlayDate).ToString("yyyy/MM/dd");
    }

    public string GetStagePlayInfoLastPlayDate()
    {
        return GetStagePlayInfoLastPlayDate(CurrentStagePlayInfo);
    }

    // ----- TryWordHistory
    private void _initTryWordHistory()
    {
        _tryWordIdHistory = new int[TryWordCountMax];
        _tryWordResultHistory = new int[TryWordCountMax];
        _tryWordMissCharNumberHistory = new int[TryWordCountMax];

        _resetTryWordHistory();
    }

    /// <summary>
    /// Empties the log: every id -1, every rating kNone, every miss count 0, and the index back to
    /// 0.
    /// </summary>
    private void _resetTryWordHistory()
    {
        _tryWordHistoryIndex = 0;

        // 解答結果をキープする配列を初期化します。
        for (int i = 0; i < TryWordCountMax; ++i)
        {
            _tryWordIdHistory[i] = -1;
            _tryWordResultHistory[i] = (int)WordResultRating.kNone;
            _tryWordMissCharNumberHistory[i] = 0;
        }
    }

    /// <summary>
    /// Uses the current stage's id, with shuffling on.
    /// </summary>
    public void AddTryWordHistory(float countTime, int questionOrderIndex, bool isTemporary, int missCharNumber, float boderTimeRate)
    {
        AddTryWordHistory(countTime, _currentStageData.stageId, questionOrderIndex, true, isTemporary, missCharNumber, boderTimeRate);
    }

    /// <summary>
    /// 解答時間と、解答結果から、リザルトに集計を記録
    /// </summary>
    /// <param name="countTime"></param>
    /// <param name="questionOrderIndex"></param>
    public void AddTryWordHistory(float countTime, int stageId, int questionOrderIndex, bool shuffle, bool isTemporary, int missCharNumber, float boderTimeRate)
    {
        int questionIndex = 0;

        // シャッフル無効設定か
        if (SROptions.IsQuestionEnWordShuffleDisable)
        {
            // The debug switch overrides the shuffle argument.
            shuffle = false;
        }

        // Maps the order slot to the question asked; with shuffling off the slot itself is used as
        // the question index.
        questionIndex = GetQuestionOrderIndexToQuestionIndex(questionOrderIndex);

        if (false == shuffle)
        {
            // 列挙順に解答した扱いにする
            questionIndex = questionOrderIndex;
        }

        // Built from the given stage id first, before any brush-up remap below.
        int wordUniqueId = GetQuestionDataToWordUniqueId(stageId, questionIndex);

        // Brush-up answers are logged under the word's original stage and index, so results and
        // copies reach that stage.
        if (GetInstance().IsBrushUpStage(stageId))
        {
            int originalStageId = 0;
            int originalStageQuestionIndex = 0;
            CtrlWordDataHistory.GetInstance().GetOriginalStageIdAndQuestionIndex(stageId, questionIndex, out originalStageId, out originalStageQuestionIndex);
            wordUniqueId = GetQuestionDataToWordUniqueId(originalStageId, originalStageQuestionIndex);
        }



        WordResultRating result = WordResultRating.kNone;
        // 回答結果の判定
        float currentWordSpeed = CtrlWordSpeed.GetInstance().CurrentSpeed();
        // Borders scale with word speed and boderTimeRate. With borders of 1 s and 10 s, speed 1
        // and rate 1, an answer of 0.8 s is good, 5 s is normal and 12 s is bad; a speed factor of
        // 2 doubles both borders.
        float boderTime = _wordResultRatingBoderTime * currentWordSpeed * boderTimeRate;
        float boderBadTime = _wordResultRatingBadBoderTime * currentWordSpeed * boderTimeRate;

        // Applies only while the log is empty. At speed 1 and rate 1, 0.5 s comes off, so 1.3 s
        // counts as 0.8 s and is good.
        if (0 == _tryWordHistoryIndex)
        {
            countTime -= _wordResultRatingFirstWordHandy * currentWordSpeed * boderTimeRate;
        }

        if (boderTime > countTime)
        {
            // Good判定時間以内に正しく入力
            result = WordResultRating.kGood;

            // Rating counts update at once even for temporary answers; only the try count and the
            // log entry wait.
            AddStagePlayInfoWordGoodCount(questionIndex);
        }
        else if (boderBadTime > countTime)
        {
            // Bad判定時間以内に正しく入力
            result = WordResultRating.kNormal;

            AddStagePlayInfoWordNormalCount(questionIndex);
        }
        else
        {
            // At or past the bad border the answer is bad.
            result = WordResultRating.kBad;

            AddStagePlayInfoWordBadCount(questionIndex);
        }

        if(isTemporary)
        {
            // A pending answer replaces any earlier pending one.
            _temporaryWordResultHistory.questionIndex = questionIndex;
            _temporaryWordResultHistory.wordUniqueId = wordUniqueId;
            _temporaryWordResultHistory.resultRating = result;
            _temporaryWordResultHistory.missCharNumber = missCharNumber;
        }
        else
        {
            // A final answer drops any pending answer without logging it, then logs itself.
            _clearTemporaryWordResultHistory();
            AddStagePlayInfoWordTryCount(questionIndex);

            // 記録用
            _addTryWordHistory(wordUniqueId, result, missCharNumber);
        }
        
    }

    /// <summary>
    /// Entries beyond 1000 are dropped without notice.
    /// </summary>
    private void _addTryWordHistory(int wordUniqueId, WordResultRating resultRating, int missCharNumber = 0)
    {
        if (_tryWordHistoryIndex >= _tryWordIdHistory.Length)
        {
            return;
        }

        _tryWordIdHistory[_tryWordHistoryIndex] = wordUniqueId;

        _tryWordResultHistory[_tryWordHistoryIndex] = (int)resultRating;
        _tryWordMissCharNumberHistory[_tryWordHistoryIndex] = missCharNumber;
        _tryWordHistoryIndex += 1;
    }

    private void _clearTemporaryWordResultHistory()
    {
        _temporaryWordResultHistory.questionIndex = -1;
        _temporaryWordResultHistory.wordUniqueId = -1;
    }

    /// <summary>
    /// Commits the pending answer's try count and log entry, then clears it; does nothing when
    /// nothing is pending.
    /// </summary>
    public void AddTemporaryWordResultHistory()
    {
        if (0 > _temporaryWordResultHistory.questionIndex)
        {
            return;
        }

        AddStagePlayInfoWordTryCount(_temporaryWordResultHistory.questionIndex);
        _addTryWordHistory(_temporaryWordResultHistory.wordUniqueId, _temporaryWordResultHistory.resultRating, _temporaryWordResultHistory.missCharNumber);

        _clearTemporaryWordResultHistory();
    }

    /// <summary>
    /// Returns the question index of log entry index and fills the outputs. Past the last entry it
    /// returns -1 with empty outputs, which is what the loops over the log stop on.
    /// </summary>
    public int GetTryWordHistory(int index, out string enWord, out string jpWord, out WordResultRating resultRating, out int missCharNumber, out int stageId)
    {
        int questionIndex = -1;

        if (index >= _tryWordHistoryIndex)
        {
            enWord = string.Empty;
            jpWord = string.Empty;
            resultRating = WordResultRating.kNone;             
            missCharNumber = 0;
            stageId = 0;

            return questionIndex;
        }

        int wordUniqueId = _tryWordIdHistory[index];
        // The low 8 bits give the question index and the rest the stage id, which is the original
        // stage for brush-up answers.
        questionIndex = GetWordUniqueIdToUnitId(wordUniqueId);
        stageId = GetWordUniqueIdToStageId(wordUniqueId);

        QuestionUnit unit = GetWordUniqueIdToQuestionUnit(wordUniqueId);
        enWord = unit.enWord;
        jpWord = unit.jpWords[0];
        resultRating = (WordResultRating)_tryWordResultHistory[index];
        missCharNumber = _tryWordMissCharNumberHistory[index];

        return questionIndex;
    }

    /// <summary>
    /// 通常ステージ、検定ステージ用のルールに基づいて、単語の記録を他ステージにコピーする
    /// （復習ステージの場合は、出題元のステージに記録を反映する）
    /// </summary>
    public void CopyStagePlayInfoWordDataNormalStageAndExamStage()
    {
        CopyStagePlayInfoWordDataNormalStageAndExamStage(CurrentStageId);
    }

    /// <summary>
    /// Ranking does nothing. Brush-up replays its log onto the original stages, a normal stage
    /// copies its counts into its exam, and an exam copies its counts back out to its four normal
    /// stages.
    /// </summary>
    public void CopyStagePlayInfoWordDataNormalStageAndExamStage(int stageId)
    {
        if (IsRankingStage(stageId))
        {
            return;
        }

        // 復習ステージは、出題元のステージへ記録を反映する
        if (IsBrushUpStage(stageId))
        {
            _copyStagePlayInfoWordDataBrushUpStage(CurrentStageId);
            return;
        }


        if (IsNormalStage(stageId))
        {
            int examStageId = GetStageIdToExamStageId(stageId);

            StagePlayInfo normalStagePlayInfo = GetStageIdToStagePlayInfo(stageId);
            StagePlayInfo examStagePlayInfo = GetStageIdToStagePlayInfo(examStageId);

            _copyStageInfoWordDataNormalStageToExamStage(normalStagePlayInfo, examStagePlayInfo);
        }
        else
        { 
            StagePlayInfo examStagePlayInfo = GetStageIdToStagePlayInfo(stageId);

            _copyStageInfoWordDataExamStageToNormalStage(examStagePlayInfo);
        }
    }

    /// <summary>
    /// Adds one try and one rating count per logged answer to the stage named in its unique id,
    /// which in brush-up is the original stage. Then runs the normal and exam copy for each cached
    /// original stage. It reads the whole log, so the log should hold only this session's answers.
    /// </summary>
    private void _copyStagePlayInfoWordDataBrushUpStage(int stageId)
    {
        int questionIndex = 0;

        int tryWordIndex = 0;

        string enWord = string.Empty;
        string jpWord = string.Empty;
        WordResultRating resultRating = WordResultRating.kNone;
        int missCharNumber = 0;
        int stageIndex = 0;


        while (true)
        {
            questionIndex = GetTryWordHistory(tryWordIndex, out enWord, out jpWord, out resultRating, out missCharNumber, out stageIndex);

            if (0 > questionIndex)
            {
                break;
            }

            // stageIndex here is the stage id decoded from the log entry.
            StagePlayInfo stagePlayInfo = GetStageIdToStagePlayInfo(stageIndex);

            // The original stage is a normal or exam stage, so these adds are not skipped the way
            // brush-up records are.
            AddStagePlayInfoWordTryCount(stagePlayInfo, questionIndex);

            switch (resultRating)
            {
                case WordResultRating.kGood:
                    AddStagePlayInfoWordGoodCount(stagePlayInfo, questionIndex);
                    break;
                case WordResultRating.kNormal:
                    AddStagePlayInfoWordNormalCount(stagePlayInfo, questionIndex);
                    break;
                case WordResultRating.kBad:
                    AddStagePlayInfoWordBadCount(stagePlayInfo, questionIndex);
                    break;
                default:
                    // 何もしない
                    break;
            }

            tryWordIndex++;
        }

        // Each original stage then mirrors its new counts to its exam or normal stages.
        List<int> originalStages = CtrlWordDataHistory.GetInstance().ChachedWordOriginalStages;
        foreach(var originalStage in originalStages)
        {
            CopyStagePlayInfoWordDataNormalStageAndExamStage(originalStage);
        }
    }


    /// <summary>
    /// Overwrites the exam's slice for this normal stage: stage 7 with 20 words writes exam slots
    /// 40..59 from its own slots 0..19.
    /// </summary>
    private void _copyStageInfoWordDataNormalStageToExamStage(StagePlayInfo normalStagePlayInfo, StagePlayInfo examStagePlayInfo)
    {
        QuestionUnits normalStageData = GetStageData(normalStagePlayInfo._stageId);
        int stageUnitMax = normalStageData.units.Length;

        int normalDataIndex = (normalStagePlayInfo._stageId % 5) * stageUnitMax;

        // コピー
        _copyWordArray(ref normalStagePlayInfo._tryCounts, ref examStagePlayInfo._tryCounts, /* srcIndex = */ 0, /* dstIndex = */ normalDataIndex, /* count = */ stageUnitMax);
        _copyWordArray(ref normalStagePlayInfo._goodCounts, ref examStagePlayInfo._goodCounts, /* srcIndex = */ 0, /* dstIndex = */ normalDataIndex, /* count = */ stageUnitMax);
        _copyWordArray(ref normalStagePlayInfo._normalCounts, ref examStagePlayInfo._normalCounts, /* srcIndex = */ 0, /* dstIndex = */ normalDataIndex, /* count = */ stageUnitMax);
        _copyWordArray(ref normalStagePlayInfo._badCounts, ref examStagePlayInfo._badCounts, /* srcIndex = */ 0, /* dstIndex = */ normalDataIndex, /* count = */ stageUnitMax);
    }


    /// <summary>
    /// Copies the exam's four slices back, using the first normal stage's word count for all four.
    /// Exam 9 with 20 words gives stage 5 slots 0..19, stage 6 slots 20..39, and so on up to stage
    /// 8 from 60..79.
    /// </summary>
    private void _copyStageInfoWordDataExamStageToNormalStage(StagePlayInfo examStagePlayInfo)
    {
        // normal stage info
        int normalStageId = examStagePlayInfo._stageId - 4;

        QuestionUnits normalStageData = GetStageData(normalStageId);
        int stageUnitMax = normalStageData.units.Length;

        int examDataIndex = 0;

        // 4回 Normal stage info へコピー。 srcIndex は取得情報のインデックスにかかってくる
        for (int i = 0; i < 4; i++)
        {
            StagePlayInfo normalStagePlayInfo = GetStageIdToStagePlayInfo(normalStageId);

            examDataIndex = i * stageUnitMax;

            _copyWordArray(ref examStagePlayInfo._tryCounts, ref normalStagePlayInfo._tryCounts, /* srcIndex = */examDataIndex, /* dstIndex = */ 0, /* count = */ stageUnitMax);
            _copyWordArray(ref examStagePlayInfo._goodCounts, ref normalStagePlayInfo._goodCounts, /* srcIndex = */examDataIndex, /* dstIndex = */ 0, /* count = */ stageUnitMax);
            _copyWordArray(ref examStagePlayInfo._normalCounts, ref normalStagePlayInfo._normalCounts, /* srcIndex = */examDataIndex, /* dstIndex = */ 0, /* count = */ stageUnitMax);
            _copyWordArray(ref examStagePlayInfo._badCounts, ref normalStagePlayInfo._badCounts, /* srcIndex = */examDataIndex, /* dstIndex = */ 0, /* count = */ stageUnitMax);

            // 次ステージへ
            normalStageId += 1;
        }
    }

    /// <summary>
    /// A source position past the end repeats the source's last value; a destination position past
    /// the end stops the copy. The arrays are read and written in place, never replaced.
    /// </summary>
    private void _copyWordArray(ref int[] srcArray, ref int[] dstArray, int srcIndex, int dstIndex, int copyNum )
    {
        for (int i = 0; i < copyNum; ++i)
        {
            int srcPos = srcIndex + i;
            if (srcPos >= srcArray.Length)
            {
                // 単語の数がNormalステージと、Examステージで変わる場合の対応。
                // 範囲外は末尾の値を使う
                srcPos = srcArray.Length - 1;
            }

            int dstPos = dstIndex + i;
            if (dstPos >= dstArray.Length)
            {
                // 代入先の範囲外は代入しない
                break;
            }

            dstArray[dstPos] = srcArray[srcPos]; 
        }
    }

    public void UpdateStagePlayInfoStageMasterRateRefNormalStagesOrExamStage()
    {
        UpdateStagePlayInfoStageMasterRateRefNormalStagesOrExamStage(CurrentStagePlayInfo);
    }

    /// <summary>
    /// Recomputes the stored mastery of linked stages with the same links as
    /// SaveStagePlayInfoRefNormalStagesOrExamStage; the record passed in is not itself recomputed.
    /// </summary>
    public void UpdateStagePlayInfoStageMasterRateRefNormalStagesOrExamStage(StagePlayInfo stagePlayInfo)
    {
        int stageId = stagePlayInfo._stageId;
        if (IsRankingStage(stageId))
        {
            return;
        }

        if (IsBrushUpStage(stageId))
        {
            List<int> originalStages = CtrlWordDataHistory.GetInstance().ChachedWordOriginalStages;
            foreach (var originalStage in originalStages)
            {
                StagePlayInfo originalStagePlayInfo = GetStageIdToStagePlayInfo(originalStage);
                UpdateStagePlayInfoStageMasterRateRefNormalStagesOrExamStage(originalStagePlayInfo);
            }

            return;
        }

        if (IsNormalStage(stageId))
        {
            int examStageId = GetStageIdToExamStageId(stageId);
            StagePlayInfo examStagePlayInfo = GetStageIdToStagePlayInfo(examStageId);
            UpdateStagePlayInfoStageMasterRate(examStagePlayInfo);
        }
        else
        {
            int normalStageId = stageId - 4;

            for (int i = 0; i < 4; ++i)
            {
                StagePlayInfo normalStagePlayInfo = GetStageIdToStagePlayInfo(normalStageId);
                UpdateStagePlayInfoStageMasterRate(normalStagePlayInfo);
                normalStageId += 1;
            }
        }
    }

    /// <summary>
    /// Sizes the halves for the current stage, so 7 words give a lower half of 3 and an upper half
    /// of 4. Stages with fewer than 2 words skip this, and _createQuestionSub does not use the
    /// halves for them.
    /// </summary>
    private void _initCreateQuestion()
    {
        int unitNum = _currentStageData.units.Length;
        if (2 > unitNum)
        {
            return;
        }

        int unitHarfNum = unitNum / 2;

        _createQuestionArrayFull = new CreateQuestionTemp[unitNum];
        _createQuestionArrayPreHarf = new int[unitHarfNum];
        int postNum = unitHarfNum;
        if (0 != (unitNum % 2))
        {
            ++postNum;
        }
        _createQuestionArrayPostHarf = new int[postNum];

        for (int i = 0; i < _createQuestionArrayPreHarf.Length; ++i)
        {
            _createQuestionArrayPreHarf[i] = -1;
        }
        for (int i = 0; i < _createQuestionArrayPostHarf.Length; ++i)
        {
            _createQuestionArrayPostHarf[i] = -1;
        }
    }

    /// <summary>
    /// Writes rounds of the stage's words into the order array until
    /// _createQuestionCopyTempToMasterArray reports all 100 slots filled. Each round is sorted and
    /// shuffled again.
    /// </summary>
    private void _createQuestion()
    {
        bool _ok = false;
        int unitNum = _currentStageData.units.Length;

        int[] tempArray = new int[unitNum];

        while (!_ok)
        {
            _createQuestionSub(ref tempArray);
            _ok = _createQuestionCopyTempToMasterArray(tempArray);
        }

    }

    /// <summary>
    /// まとめて出題する際の配列作成
    /// MasterRateが低いものが、序盤の出題数で多く
    /// MasterRateが高いものが、終盤の出題数で多く なるように回数を分散
    /// </summary>
    /// <param name="questionOrderIndexTempArray"></param>
    private void _createQuestionSub(ref int[] questionOrderIndexTempArray)
    {
        // Builds one round covering each word once. Unless shuffling is off or the stage has a
        // single word, the less-mastered half comes first, shuffled within itself, followed by the
        // rest, also shuffled.
        int unitNum = _currentStageData.units.Length;

        for (int i = 0; i < questionOrderIndexTempArray.Length; ++i)
        {
            questionOrderIndexTempArray[i] = -1;
        }

        // シャッフル無効設定か
        if (SROptions.IsQuestionEnWordShuffleDisable)
        {
            // With shuffling off each round is plain table order, and the halves are left
            // untouched.
            for (int i = 0; i < unitNum; ++i)
            {
                questionOrderIndexTempArray[i] = i;
            }
            return;
        }

        // 単語が1つのみだと、計算に問題が出る
        if (2 > unitNum)
        {
            // A single-word stage makes every round just question 0.
            questionOrderIndexTempArray[0] = 0;
            return;
        }

        for (int i = 0; i < unitNum; ++i)
        {
            _createQuestionArrayFull[i].index = i;
            _createQuestionArrayFull[i].masterRate = GetStagePlayInfoWordMasterRate(CurrentStagePlayInfo, i);
        }
        // Sorts ascending by rate; subtraction is safe because rates stay within 0..100. With
        // rates 0, 10, 40, 80 and 100, the words at 0 and 10 form the lower half.
        Array.Sort(_createQuestionArrayFull, delegate (CreateQuestionTemp q0, CreateQuestionTemp q1)
        {
            return q0.masterRate - q1.masterRate;
        });


        // The first preHarfNum sorted entries, those with the lowest rates, form the lower half.
        int preHarfNum = _createQuestionArrayPreHarf.Length;
        for (int i = 0; i < unitNum; ++i)
        {
            if (i < preHarfNum)
            {
                _createQuestionArrayPreHarf[i] = _createQuestionArrayFull[i].index;
            }
            else
            {
                _createQuestionArrayPostHarf[i - preHarfNum] = _createQuestionArrayFull[i].index;
            }
        }

        // Shuffle is an extension method, and its result replaces each half array.
        _createQuestionArrayPreHarf = _createQuestionArrayPreHarf.Shuffle();
        _createQuestionArrayPostHarf = _createQuestionArrayPostHarf.Shuffle();


        for (int i = 0; i < unitNum; ++i)
        {
            if (i < preHarfNum)
            {
                questionOrderIndexTempArray[i] = _createQuestionArrayPreHarf[i];
            }
            else
            {
                questionOrderIndexTempArray[i] = _createQuestionArrayPostHarf[i - preHarfNum];
            }
        }
    }

    /// <summary>
    /// Copies a round starting at the first -1 slot. Returns true when the array is already full or
    /// fills during the round, and false when the round fits with room left. With 30 words, rounds
    /// fill 0..29, 30..59 and 60..89, and the fourth stops at 100.
    /// </summary>
    private bool _createQuestionCopyTempToMasterArray(int[] tempArray)
    {
        bool _ok = true;

        int startIndex = -1;
        for (int i = 0; i < _questionOrderIndexArray.Length; ++i)
        {
            if (-1 == _questionOrderIndexArray[i])
            {
                startIndex = i;
                break;
            }
        }
        if (-1 == startIndex)
        {
            return _ok;
        }

        for (int i = 0; i < tempArray.Length; ++i)
        {
            int masterIndex = startIndex + i;
            if (masterIndex == _questionOrderIndexArray.Length)
            {
                return _ok;
            }
            _questionOrderIndexArray[masterIndex] = tempArray[i];
        }

        // The round fitted with room to spare, so _createQuestion runs another one.
        return false;
    }

    /// <summary>
    /// Debug log of the whole order array on one line.
    /// </summary>
    private void _printQuestionOrderIndexArray()
    {
        string tempStr = string.Empty;
        for (int i = 0; i < _questionOrderIndexArray.Length; ++i)
        {
            tempStr += _questionOrderIndexArray[i] + ", ";
        }
        Debug.Log("[ms020 _questionOrderIndexArray]" + tempStr);
    }

    private void _testPrintQuestion()
    {
    }



    /// <summary>
    /// Debug aid that logs lookups for fixed unique ids, then the current record's play count,
    /// score history and per-word counts, and finally the answer log. It does nothing on ranking
    /// and brush-up stages.
    /// </summary>
    public void TestQuestionData()
    {
        if (IsRankingStage())
        {
            return;
        }

        if (IsBrushUpStage())
        {
            return;
        }

        int stageId = 3;
        int unitId = 8;
        int wordUniqueId = GetQuestionDataToWordUniqueId(stageId, unitId);
        QuestionUnit unit = GetWordUniqueIdToQuestionUnit(wordUniqueId);
        Debug.Log("stageId = " + stageId + " unitId = " + unitId + " wordUniqueId = " + wordUniqueId + "  enWord = " + unit.enWord);

        stageId = 1500;
        unitId = 24;
        wordUniqueId = GetQuestionDataToWordUniqueId(stageId, unitId);
        unit = GetWordUniqueIdToQuestionUnit(wordUniqueId);
        Debug.Log("stageId = " + stageId + " unitId = " + unitId + " wordUniqueId = " + wordUniqueId + "  enWord = " + unit.enWord);

        stageId = 8023;
        unitId = 5;
        wordUniqueId = GetQuestionDataToWordUniqueId(stageId, unitId);
        unit = GetWordUniqueIdToQuestionUnit(wordUniqueId);
        Debug.Log("stageId = " + stageId + " unitId = " + unitId + " wordUniqueId = " + wordUniqueId + "  enWord = " + unit.enWord);

        if (null == CurrentStagePlayInfo)
        {
            return;
        }

        Debug.Log("=== stage Info === ");
        Debug.Log("stageId : " + CurrentStagePlayInfo._stageId);
        int unitNum = _currentStageData.units.Length;
        Debug.Log("playCount : " + CurrentStagePlayInfo._playCount);

        Debug.Log("scoreHistory : ");
        for (int i = 0; i < CurrentStagePlayInfo._scoreHistory.Length; ++i)
        {
            if (0 > CurrentStagePlayInfo._scoreHistory[i])
            {
                continue;
            }
            Debug.Log("    " + CurrentStagePlayInfo._scoreHistory[i]);
        }

        Debug.Log("=== word Info === ");
        for (int i = 0; i < unitNum; ++i)
        {
            if (i >= CurrentStagePlayInfo._tryCounts.Length)
            {
                continue;
            }
            int tryCount = CurrentStagePlayInfo._tryCounts[i];
            int goodCount = CurrentStagePlayInfo._goodCounts[i];
            int normalCount = CurrentStagePlayInfo._normalCounts[i];
            int badCount = CurrentStagePlayInfo._badCounts[i];

            int _wordUniqueId = GetQuestionDataToWordUniqueId(CurrentStagePlayInfo._stageId, i);
            QuestionUnit _unit = GetWordUniqueIdToQuestionUnit(_wordUniqueId);

            Debug.Log("  " + i + "str:" + _unit.enWord + " count:" + tryCount + " good:" + goodCount + " normal:" + normalCount + " bad:" + badCount);
        }

        Debug.Log("=== word result history === ");
        for (int i = 0; i < TryWordCountMax; ++i)
        {
            if (0 > _tryWordIdHistory[i])
            {
                continue;
            }

            QuestionUnit tryWordUnit = GetWordUniqueIdToQuestionUnit(_tryWordIdHistory[i]);
            switch ((WordResultRating)_tryWordResultHistory[i])
            {
                case WordResultRating.kBad:
                    Debug.Log("    str:" + tryWordUnit.enWord + " rating:Bad");
                    break;
                case WordResultRating.kNormal:
                    Debug.Log("    str:" + tryWordUnit.enWord + " rating:Normal");
                    break;
                case WordResultRating.kGood:
                    Debug.Log("    str:" + tryWordUnit.enWord + " rating:Good");
                    break;
                case WordResultRating.kNone:
                    Debug.Log("    str:" + tryWordUnit.enWord + " rating:None");
                    break;
                default:
                    break;
            }
        }
    }
}
