/*
 * Shows the stage name banner for a few seconds whenever it is enabled, then hides itself.
 * OnEnable picks what to show: the tutorial or ranking label with the stage lines hidden, or the
 * stage lines as set through the properties. It then starts a single timed coroutine that calls
 * Clear. Clear also runs on disable, so the stage lines end up hidden either way.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class ObjGameUiStageNameLabel : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _categoryText = null;
    [SerializeField]
    private TMP_Text _stageText = null;
    [SerializeField]
    private TMP_Text _stageTextCS = null;

    /// <summary>
    /// Holds the running auto-clear coroutine so that a later enable can stop the old timer before
    /// starting a new one.
    /// </summary>
    private IEnumerator _coroutine;

    [SerializeField]
    private string _strTutorial = "チュートリアル";
    [SerializeField]
    private string _strRanking = "ランキングモード";
    [SerializeField]
    private string _strBrushUp = "復習トレーニング";

    [SerializeField, Header("文字クリア処理までのduration")]
    private float _clearDuration = 4.5f;
    
    public string CategoryText
    {
        get
        {
            return _categoryText.text;
        }
        set
        {
            _categoryText.text = value;
            // Line breaks matching System.Environment.NewLine are stripped after assignment, so
            // the category shows on one line.
            _categoryText.text = _categoryText.text.Replace(System.Environment.NewLine, string.Empty);
        }
    }

    public string StageText
    {
        get
        {
            return _stageText.text;
        }
        set
        {
            _stageText.text = value;
        }
    }
    
    public string StageTextCS
    {
        get
        {
            return _stageTextCS.text;
        }
        set
        {
            _stageTextCS.text = value;
        }
    }

    public string GetTutorialLabel()
    {
        return _strTutorial;
    }

    public string GetRankingLabel()
    {
        return _strRanking;
    }

    public string GetBrushUpLabel()
    {
        return _strBrushUp;
    }

    private void OnEnable()
    {
        // Tutorial takes precedence over ranking. In both of those cases only the category label
        // stays visible.
        if (CtrlTutorial.GetInstance().IsEnable())
        {
            // チュートリアル
            _categoryText.text = _strTutorial;
            _stageText.gameObject.SetActive(false);
            _stageTextCS.gameObject.SetActive(false);
        }
        else if (CtrlQuestion.GetInstance().IsRankingStage())
        {
            // ランキングモード
            _categoryText.text = _strRanking;
            _stageText.gameObject.SetActive(false);
            _stageTextCS.gameObject.SetActive(false);
        }
        else
        {
            _stageText.gameObject.SetActive(true);
            _stageTextCS.gameObject.SetActive(true);
        }

        // Any earlier timer is stopped first, so only one clear is pending and the _clearDuration
        // delay (4.5 s by default) counts from the latest enable.
        _clearCoroutine();
        _coroutine = _clear(_clearDuration);
        StartCoroutine(_coroutine);
    }

    private void _clearCoroutine()
    {
        if (null != _coroutine)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
    }

    private void OnDisable()
    {
        Clear();
    }

    private IEnumerator _clear(float duration)
    {
        yield return new WaitForSeconds (duration);
        Clear();
    }

    public void Clear()
    {
        // Deactivating this object also halts its coroutines and triggers OnDisable, which runs
        // Clear once more.
        this.gameObject.SetActive(false);
        _stageText.gameObject.SetActive(false);
        _stageTextCS.gameObject.SetActive(false);
    }
}
