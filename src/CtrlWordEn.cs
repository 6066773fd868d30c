using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps one pool of falling English words, one per question slot of a stage (the sister of
/// CtrlWordJp, which pools the translations and letters).
/// </summary>
public class CtrlWordEn : MonoBehaviour {

    private static CtrlWordEn _instance = null;

    [SerializeField] private ObjWordEn _prefab;
    /// <summary> One word per question slot: a stage has at most 100, and the ranking index wraps at 100. </summary>
    private const int MaxWorkNum = 100;
    /// <summary> 4.26時点ではヒントは絶対１個 (ObjWordEn._getMaskText) </summary>
    private const int HintCharNum = 1;
    private ObjWordEn[] _objWordEns;

    public static CtrlWordEn GetInstance() {
        if (!_instance) {
            _instance = GameSystem.GetInstance().CtrlWordEn;
        }
        return _instance;
    }

    /// <summary>
    /// Instantiates the pool across frames, like CtrlWordJp.Init; each word ends up inactive until
    /// Entry places it.
    /// </summary>
    public IEnumerator Init() {
        float goNextFrameTime = Time.realtimeSinceStartup + 0.01f;

        _objWordEns = new ObjWordEn[MaxWorkNum];
        Transform parent = this.gameObject.transform;
        for (int i=0; i < MaxWorkNum; i++) {
            if (Time.realtimeSinceStartup >= goNextFrameTime) {
                yield return null;
                goNextFrameTime = Time.realtimeSinceStartup + 0.01f;
            }
            _objWordEns[i] = Instantiate(_prefab, transform.position, Quaternion.identity, parent);
            _objWordEns[i].enabled = true;
            _objWordEns[i].gameObject.SetActive(false);
        }
        yield return null;
    }

    /// <summary>
    /// Slot i shows the English word of question order i. Ranking stages set their text later
    /// through CreateForRanking.
    /// </summary>
    public void SetQuestionData() {
        CtrlQuestion ctrl = CtrlQuestion.GetInstance();
        if (ctrl.IsRankingStage()) {
            return;
        }
        for (int i=0; i < MaxWorkNum; i++) {
            ObjWordEn objWordEn = _objWordEns[i];
            objWordEn.Init();
            objWordEn.ObjWord.SetText(ctrl.GetCurrentEnWord(i));
        }
    }

    /// <summary>
    /// Slot k gets question order k's word with one hint letter and the dummy letters of its
    /// layout unit (the unit CtrlWordJp lays out), and the stage's average word length goes to
    /// CtrlWritingMode.StageAveCharNum for the timer and the fall speed.
    /// </summary>
    public void SetQuestionDataForWritingMode() {
        CtrlQuestion ctrl = CtrlQuestion.GetInstance();
        CtrlWritingMode writingMode = CtrlWritingMode.GetInstance();
        int charNumSum = 0;
        for (int k=0; k < MaxWorkNum; k++) {
            string enWord = ctrl.GetCurrentEnWord(k);
            string jpWord = ctrl.GetCurrentJpWord(k, 0);
            string dummyChars = writingMode.GetUnitData(ctrl.GetQuestionOrderIndexToQuestionIndex(k)).dummyChars;
            _objWordEns[k].InitWritingMode(enWord, jpWord, HintCharNum, dummyChars);
            charNumSum += enWord.Length;
        }
        writingMode.StageAveCharNum = System.Math.Max(1, (int)System.Math.Round((double)charNumSum / MaxWorkNum));
    }

    public ObjWordEn GetObjWordEn(int questionIndex) {
        return _objWordEns[questionIndex];
    }

    public ObjWordEn Create(CtrlInputArea parentObj, Vector3 pos, int questionOrderIndex, float moveDuration, bool playTts) {
        ObjWordEn ret = _objWordEns[questionOrderIndex];
        ret.Entry(parentObj, pos, moveDuration, playTts);
        return ret;
    }

    /// <summary>
    /// The ranking word is spoken as it enters, as a normal reading word is.
    /// </summary>
    public ObjWordEn CreateForRanking(CtrlInputArea parentObj, Vector3 pos, string enWord, int questionOrderIndex, float moveDuration) {
        ObjWordEn ret = _objWordEns[questionOrderIndex];
        ret.Init();
        ret.ObjWord.SetText(enWord);
        ret.Entry(parentObj, pos, moveDuration, true);
        return ret;
    }
}
