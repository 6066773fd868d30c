using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 復習ステージ用の単語履歴.
/// Two lists per mode: "check" (記録チェック, words the player bookmarked; stage 900000, writing 950000) and
/// "record" (記録復習, the words of the last normal play; 900001, writing 950001). A word is kept as
/// CtrlQuestion's word id ((stageId << 8) | questionIndex) in the save data arrays.
/// The key 900000 and 950000 (and 900001 and 950001) name one list each: the word's own stage id (writing
/// stages are 50000 and up) says which of the mode's arrays it goes into, so the word list cells, which always
/// pass 900000, and the debug header, which passes 950000 in writing mode, reach the same words.
/// A review stage is built from its list once and cached until ResetCachedWordData, so its question indexes
/// stay put while the lists change during play and results.
/// </summary>
public class CtrlWordDataHistory : MonoBehaviour
{
    public enum EreserveArea
    {
        Oneline = CtrlQuestion.StageIdCheckWordDataHistory,
        ViewWordTable = CtrlQuestion.StageIdRecordWordDataHistory,
    }

    public class ItemWordDataHistory
    {
        // 出題元のステージID
        public int stageIndex;
        public int questionIndex;
        public CtrlQuestion.QuestionUnit questionUnit;
    }

    [SerializeField, Header("復習ステージを再びプレイできるまでの秒数")]
    private int _brushUpStageIntervalSecond = 30 * 60;

    private static CtrlWordDataHistory _instance = null;

    // 0: check, 1: record, 2: check (WritingMode), 3: record (WritingMode)
    private List<int>[] _wordIds = new List<int>[4];

    private int _cachedStageId = -1;
    private List<ItemWordDataHistory> _cachedItems = new List<ItemWordDataHistory>();
    private List<int> _cachedOriginalStages = new List<int>();

    public static CtrlWordDataHistory GetInstance()
    {
        if (!_instance)
        {
            _instance = GameSystem.GetInstance().CtrlWordDataHistory;
        }
        return _instance;
    }

    /// <summary>
    /// The source stage ids of the words of the review stage now cached.
    /// </summary>
    public List<int> ChachedWordOriginalStages
    {
        get { return _cachedOriginalStages; }
    }

    public void Init()
    {
        CtrlSaveData saveData = CtrlSaveData.GetInstance();
        _wordIds[0] = new List<int>(saveData.LoadCheckWordDataHistory());
        _wordIds[1] = new List<int>(saveData.LoadRecordWordDataHistory());
        _wordIds[2] = new List<int>(saveData.LoadCheckWordDataHistoryWritingMode());
        _wordIds[3] = new List<int>(saveData.LoadRecordWordDataHistoryWritingMode());
        ResetCachedWordData();
    }

    public void Save()
    {
        CtrlSaveData saveData = CtrlSaveData.GetInstance();
        saveData.SaveCheckWordDataHistory(_wordIds[0].ToArray());
        saveData.SaveRecordWordDataHistory(_wordIds[1].ToArray());
        saveData.SaveCheckWordDataHistoryWritingMode(_wordIds[2].ToArray());
        saveData.SaveRecordWordDataHistoryWritingMode(_wordIds[3].ToArray());
        Debug.Log(string.Format("[ms020 CtrlWordDataHistory] Save check {0} record {1} check(writing) {2} record(writing) {3}", _wordIds[0].Count, _wordIds[1].Count, _wordIds[2].Count, _wordIds[3].Count));
    }

    // -----
    // lists

    // historyStageId: 900000/950000 check, 900001/950001 record; wordStageId picks the mode's array.
    private List<int> _getList(int historyStageId, int wordStageId)
    {
        int index = CtrlQuestion.GetInstance().IsRecordWordDataHistoryStage(historyStageId) ? 1 : 0;
        if (CtrlQuestion.ThresholdWritingModeStageId <= wordStageId)
        {
            index += 2;
        }
        return _wordIds[index];
    }

    private List<int> _getList(int historyStageId)
    {
        return _getList(historyStageId, historyStageId - CtrlQuestion.StageIdCheckWordDataHistory);
    }

    public void AddWordDataHistory(int stage, int stageIndex, int questionIndex)
    {
        List<int> list = _getList(stage, stageIndex);
        int wordId = CtrlQuestion.GetInstance().GetQuestionDataToWordUniqueId(stageIndex, questionIndex);
        if (!list.Contains(wordId))
        {
            list.Add(wordId);
        }
    }

    public void DeleteWordDataHistory(int stage, int stageIndex, int questionIndex)
    {
        _getList(stage, stageIndex).Remove(CtrlQuestion.GetInstance().GetQuestionDataToWordUniqueId(stageIndex, questionIndex));
    }

    public bool IsExistWordDataHistory(int stage, int stageIndex, int questionIndex)
    {
        return _getList(stage, stageIndex).Contains(CtrlQuestion.GetInstance().GetQuestionDataToWordUniqueId(stageIndex, questionIndex));
    }

    /// <summary>
    /// Auto add (setting AutoCheckWordAdd): a word answered Bad in a result is bookmarked. Returns the new state.
    /// </summary>
    public bool SetAutoCheckWordAdd(CtrlQuestion.DataScrollViewUnit data)
    {
        if (data._isResult && CtrlQuestion.WordResultRating.kBad == data._resultRating)
        {
            AddWordDataHistory(CtrlQuestion.StageIdCheckWordDataHistory, data._stageIndex, data._questionIndex);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Auto delete (setting AutoCheckWordDel): a bookmarked word whose mastery is full is dropped. Returns the new state.
    /// </summary>
    public bool SetAutoCheckWordDel(CtrlQuestion.DataScrollViewUnit data)
    {
        if (CtrlQuestion.MaxQuestionNumberInStage <= data._masterRate)
        {
            DeleteWordDataHistory(CtrlQuestion.StageIdCheckWordDataHistory, data._stageIndex, data._questionIndex);
            return false;
        }
        return true;
    }

    /// <summary>
    /// After a normal play the words answered in it become the record list of the play's mode.
    /// </summary>
    public void SetRecordWordDataHistoryStage(EnhancedUI.SmallList<CtrlQuestion.DataScrollViewUnit> datas)
    {
        int recordStageId = GameSystem.GetInstance().IsModeWriting() ? CtrlQuestion.StageIdRecordWordDataHistoryWritingMode : CtrlQuestion.StageIdRecordWordDataHistory;
        _getList(recordStageId).Clear();
        for (int i = 0; i < datas.Count; ++i)
        {
            AddWordDataHistory(recordStageId, datas[i]._stageIndex, datas[i]._questionIndex);
        }
    }

    // -----
    // the review stage built from a list

    public void ResetCachedWordData()
    {
        _cachedStageId = -1;
        _cachedItems = new List<ItemWordDataHistory>();
        _cachedOriginalStages = new List<int>();
    }

    public List<ItemWordDataHistory> GetQueryListItemCheckWordDataHistory(int stageId)
    {
        if (stageId == _cachedStageId)
        {
            return _cachedItems;
        }

        ResetCachedWordData();
        _cachedStageId = stageId;
        CtrlQuestion ctrlQuestion = CtrlQuestion.GetInstance();
        foreach (int wordId in _getList(stageId))
        {
            int originalStageId = ctrlQuestion.GetWordUniqueIdToStageId(wordId);
            int questionIndex = ctrlQuestion.GetWordUniqueIdToUnitId(wordId);
            CtrlQuestion.QuestionUnits stageData = ctrlQuestion.GetStageData(originalStageId);
            // A word whose stage is no longer in the question data is left out.
            if (null == stageData || stageData.units.Length <= questionIndex)
            {
                continue;
            }

            ItemWordDataHistory item = new ItemWordDataHistory();
            item.stageIndex = originalStageId;
            item.questionIndex = questionIndex;
            item.questionUnit = stageData.units[questionIndex];
            _cachedItems.Add(item);
            if (!_cachedOriginalStages.Contains(originalStageId))
            {
                _cachedOriginalStages.Add(originalStageId);
            }
        }
        return _cachedItems;
    }

    public CtrlQuestion.QuestionUnits GetWordDataHistoryQuestionUnits(int stageId)
    {
        List<ItemWordDataHistory> items = GetQueryListItemCheckWordDataHistory(stageId);
        CtrlQuestion.QuestionUnits stageData = new CtrlQuestion.QuestionUnits();
        stageData.stageId = stageId;
        stageData.units = new CtrlQuestion.QuestionUnit[items.Count];
        for (int i = 0; i < items.Count; ++i)
        {
            stageData.units[i] = items[i].questionUnit;
        }
        return stageData;
    }

    public CtrlWritingMode.WritingModeUnits GetWordDataHistoryWritingModeUnits(int stageId)
    {
        List<ItemWordDataHistory> items = GetQueryListItemCheckWordDataHistory(stageId);
        CtrlWritingMode.WritingModeUnits stageData = new CtrlWritingMode.WritingModeUnits();
        stageData.stageId = stageId;
        stageData.units = new CtrlWritingMode.WritingModeUnit[items.Count];
        for (int i = 0; i < items.Count; ++i)
        {
            stageData.units[i] = CtrlWritingMode.GetInstance().GetStageData(items[i].stageIndex).units[items[i].questionIndex];
        }
        return stageData;
    }

    public void GetOriginalStageIdAndQuestionIndex(int stageId, int questionIndex, out int originalStageId, out int originalQuestionIndex)
    {
        ItemWordDataHistory item = GetQueryListItemCheckWordDataHistory(stageId)[questionIndex];
        originalStageId = item.stageIndex;
        originalQuestionIndex = item.questionIndex;
    }

    // -----
    // cool-down: a review stage can be played again _brushUpStageIntervalSecond after the last one

    /// <summary>
    /// Time left until review play unlocks; zero once it has.
    /// </summary>
    public TimeSpan GetDateTimePlayEnableBrushUpStage()
    {
        TimeSpan left = _getDateTimeEnable() - DateTime.Now;
        return (TimeSpan.Zero < left) ? left : TimeSpan.Zero;
    }

    public bool IsEnableDateTimePlayEnableBrushUpStage()
    {
        return TimeSpan.Zero == GetDateTimePlayEnableBrushUpStage();
    }

    /// <summary>
    /// The time left as mm:ss.
    /// </summary>
    public string GetDateTimeStringPlayEnableBrushUpStage()
    {
        return CtrlDateTime.GetInstance().GetSecondToTimeStr(GetDateTimePlayEnableBrushUpStage());
    }

    /// <summary>
    /// True once any review stage has been played (its play count starts at -1).
    /// </summary>
    public bool IsAlreadyPlayBrushUpStage()
    {
        CtrlQuestion ctrlQuestion = CtrlQuestion.GetInstance();
        return 0 <= ctrlQuestion.GetStagePlayInfoPlayCount(CtrlQuestion.StageIdCheckWordDataHistory)
            || 0 <= ctrlQuestion.GetStagePlayInfoPlayCount(CtrlQuestion.StageIdRecordWordDataHistory)
            || 0 <= ctrlQuestion.GetStagePlayInfoPlayCount(CtrlQuestion.StageIdCheckWordDataHistoryWritingMode)
            || 0 <= ctrlQuestion.GetStagePlayInfoPlayCount(CtrlQuestion.StageIdRecordWordDataHistoryWritingMode);
    }

    private DateTime _getDateTimeEnable()
    {
        return CtrlDateTime.GetInstance().AddSeconds(CtrlSaveData.GetInstance().LoadLastRunBrushUpStageDateTime(), _brushUpStageIntervalSecond);
    }
}
