/*
 * Turns each answer time into a random jump along one flat index that runs over the units of all
 * normal stages, then finds the stage and unit where that index lands. Awake builds the range
 * table, Init resets the position, and each CalcNextQuestionData call moves forward and records
 * stage id, unit index and total index.
 */
using System;
using UnityEngine;

public class CtrlRanking : MonoBehaviour
{
    private int _questionStageId;
    private int _questionUnitIndex;
    private int _questionTotalIndex;

    //========================================================================
    // Serialize
    //========================================================================
    [SerializeField]
    private float[] _rateStepupSpeed;
    [SerializeField]
    private int[] _rateStepupRange0;
    [SerializeField]
    private int[] _rateStepupRange1;
    [SerializeField]
    private int[] _rateStepupRange2;
    [SerializeField]
    private int[] _rateStepupRange3;

    /// <summary>
    /// Each row is a {min, max} pair. Row i goes with speed threshold i, and the row after the last
    /// threshold serves answers that beat no threshold.
    /// </summary>
    private int[][] _rateStepupRanges;
    private CtrlQuestion.QuestionUnits _stage;
    private CtrlQuestion.QuestionUnit _unit;

    private static CtrlRanking _instance = null;

    public static CtrlRanking GetInstance()
    {
        if(!_instance)
        {
            _instance = GameObject.Find("GameSystem").GetComponent<CtrlRanking>();
        }
        return _instance;
    }

    //========================================================================
    // Property
    //========================================================================
    public int QuestionStageId
    {
        get { return _questionStageId; }
    }

    public int QuestionUnitIndex
    {
        get { return _questionUnitIndex; }
    }

    public int QuestionTotalIndex
    {
        get { return _questionTotalIndex; }
    }

    //========================================================================
    // Function
    //========================================================================
    void Awake()
    {
        _rateStepupRanges = new int[4][];
        _rateStepupRanges[0] = _rateStepupRange0;
        _rateStepupRanges[1] = _rateStepupRange1;
        _rateStepupRanges[2] = _rateStepupRange2;
        _rateStepupRanges[3] = _rateStepupRange3;
    }

    public void Init()
    {
        _questionTotalIndex = 0;
        _questionStageId = 0;
        _questionUnitIndex = 0;
        _stage = null;
        _unit = null;
    }

    public CtrlQuestion.QuestionUnit CalcNextQuestionData(float answerSec)
    {
        int stepup = _getQuestionStepupIndex(answerSec);
        _questionTotalIndex += stepup;

        CtrlQuestion ctrlQuestion = CtrlQuestion.GetInstance();
        int stageCount = ctrlQuestion.Data.stages.Length;
        int startIndex = 0;
        int endIndex = 0;
        for(int i = 0; i < stageCount; i++)
        {
            _stage = ctrlQuestion.Data.stages[i];
            // CurrentStageData is set for every stage visited, skipped ones included, so on return
            // it holds the stage that was found.
            ctrlQuestion.CurrentStageData = _stage;
            if(!ctrlQuestion.IsNormalStage(_stage.stageId)) continue;

            endIndex = startIndex + _stage.units.Length;
            // Example: normal stages of 10 and 20 units with total index 15. The first gives
            // endIndex 10, which is not above 15, so startIndex becomes 10. The second gives
            // endIndex 30, so the unit index is 5.
            if(endIndex <= _questionTotalIndex)
            {
                startIndex = endIndex;
            }
            else
            {
                _questionUnitIndex = _questionTotalIndex - startIndex;
                _unit = _stage.units[_questionUnitIndex];
                _questionStageId = _stage.stageId;
                return _unit;
            }
        }

        // 全問題を超えたら少し戻してやり直す
        int backCount = UnityEngine.Random.Range(500, 1500);
        // Past the last unit, the index moves back 500 to 1499 places and the lookup runs again,
        // which also draws a new step.
        _questionTotalIndex -= backCount;
        return CalcNextQuestionData(answerSec);
    }

    //========================================================================
    // Privete Funciton
    //========================================================================
    int _getQuestionStepupIndex(float answerSec)
    {
        int speedCount = _rateStepupSpeed.Length;
        // This fallback row sits just after the last threshold, so _rateStepupSpeed can hold at
        // most three entries.
        int rangeMin = _rateStepupRanges[speedCount][0];
        int rangeMax = _rateStepupRanges[speedCount][1];
        for(int i = 0; i < _rateStepupSpeed.Length; i++)
        {
            if(_rateStepupSpeed[i] > answerSec)
            {
                rangeMin = _rateStepupRanges[i][0];
                rangeMax = _rateStepupRanges[i][1];
                break;
            }
        }
        // Unity's int Random.Range excludes the maximum, so the step falls between min and max
        // minus one.
        return UnityEngine.Random.Range(rangeMin, rangeMax);
    }
}
