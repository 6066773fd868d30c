/*
 * Keeps a pool of 1200 word objects and hands them out by computed slot index. Init builds the
 * pool as a coroutine spread over several frames, so it must finish before any fill or Create
 * call. For reading, SetQuestionData fills the first 400 slots with four words per question, and
 * Create picks slot order index times four plus local index. For writing mode,
 * SetQuestionDataForWritingMode gives each letter its own slot and records where each question's
 * letters start. It also passes every letter to CtrlWritingMode to get its position, and
 * CreateForWritingMode reads those start slots back.
 */
using System.Collections;
using UnityEngine;

public class CtrlWordJp : MonoBehaviour {

    private static CtrlWordJp _instance = null;

    [SerializeField] private ObjWordJp _prefab;
    /// <summary>
    /// Reading mode uses slots 0 to 399 (100 questions times 4 words); writing mode uses as many
    /// slots as all the letters need.
    /// </summary>
    private const int MaxWorkNum = 1200;
    private ObjWordJp[] _objWordJps;

    /// <summary> ライティングモード時のワードコライダー幅 </summary>
    [SerializeField, Header("ライティングモード時のワードコライダー幅")]
    private float _colliderWidthForWritingMode = 1.0f;
    /// <summary> リーディングモード時の正解のワードコライダーサイズ </summary>
    [SerializeField, Header("リーディングモード時の正解のワードコライダーサイズ")]
    private Vector2 _colliderSizeForReadingModeCorrectWord = new Vector2(2.8f, 1.3f);

    /// <summary>
    /// ライティング時にワードオブジェクトを取り出すインデックス管理
    /// index: 問題の単語列番号
    /// </summary>
    private int[] _objWordJpsIndexForWritingMode = new int[100];

    /// <summary>
    /// Resolved lazily from GameSystem on first use, then cached.
    /// </summary>
    public static CtrlWordJp GetInstance() {
        if (!_instance) {
            _instance = GameSystem.GetInstance().CtrlWordJp;
        }
        return _instance;
    }

    public IEnumerator Init() {
        // Time slicing: whenever 10 ms have passed since the last mark, the coroutine yields a
        // frame and sets a new mark, so the 1200 instantiations spread across frames.
        float goNextFrameTime = Time.realtimeSinceStartup + 0.01f;

        _objWordJps = new ObjWordJp[MaxWorkNum];
        Transform parent = this.gameObject.transform;
        for (int i=0; i < MaxWorkNum; i++) {
            if (Time.realtimeSinceStartup >= goNextFrameTime) {
                yield return null;
                goNextFrameTime = Time.realtimeSinceStartup + 0.01f;
            }
            _objWordJps[i] = Instantiate(_prefab, transform.position, Quaternion.identity, parent);
        }

        // Waits one frame between the creation pass and the setup pass.
        yield return null;

        for (int i=0; i < _objWordJps.Length; i++) {
            if (Time.realtimeSinceStartup >= goNextFrameTime) {
                yield return null;
                goNextFrameTime = Time.realtimeSinceStartup + 0.01f;
            }
            
            _objWordJps[i].enabled = true;
            // Each pooled object starts inactive with its text child hidden until Entry places it.
            _objWordJps[i].gameObject.SetActive(false);
            _objWordJps[i].ObjWord.gameObject.SetActive(false);
            _objWordJps[i].InitBoxCollider();
        }

        yield return null;
    }

    public void SetQuestionData() {
        // Ranking stages skip this, because CreateForRanking sets each word's text when it places
        // it.
        if (CtrlQuestion.GetInstance().IsRankingStage()) {
            return;
        }
        int readingSlotNum = 100 * 4;
        int unitIndex = 0;
        for (int i=0; i < readingSlotNum; i++) {
            // unitIndex advances every four slots: slots 0 to 3 belong to unit 0, 4 to 7 to unit
            // 1, and slot 399 is unit 99, choice 3.
            if (i > 0 && (i % 4) == 0) {
                unitIndex++;
            }
            ObjWordJp objWordJp = _objWordJps[i];
            ObjWord objWord = objWordJp.ObjWord;
            string jpWord = CtrlQuestion.GetInstance().GetCurrentJpWord(unitIndex, i % 4);
            objWord.gameObject.SetActive(true);
            objWord.SetText(jpWord);
        }
    }



    public void SetQuestionDataForWritingMode() {
        CtrlQuestion ctrl = CtrlQuestion.GetInstance();

        for (int i=0, iMax = _objWordJpsIndexForWritingMode.Length; i<iMax; i++) {
            // Questions that never get a start slot stay at -1.
            _objWordJpsIndexForWritingMode[i] = -1;
        }

        int unitNum = ctrl.GetUnitNum();
        int objWordJpsIndex = 0;
        for (int questionIndex = 0; questionIndex < 100; questionIndex++) {
            // Cleared per question so the position dictionary holds only this question's letters.
            CtrlWritingMode.GetInstance().ClearPosInfo();
            
            // Start slot for this question. For example, if the first question has 5 target
            // letters and 3 dummies, it takes slots 0 to 7 and the next question starts at 8.
            _objWordJpsIndexForWritingMode[questionIndex] = objWordJpsIndex;
            ObjWordEn objWordEn = CtrlWordEn.GetInstance().GetObjWordEn(questionIndex);

            int maskTargetCharNum = objWordEn.MaskTargetCharNum;
            int dummyCharNum = objWordEn.DummyCharNum;
            int charNum = maskTargetCharNum + dummyCharNum;
            for (int i=0; i < charNum; i++) {
                ObjWordJp objWordJp = _objWordJps[objWordJpsIndex];
                char c;
                // The first maskTargetCharNum letters are target characters; the rest are dummies,
                // counted again from zero.
                if (maskTargetCharNum > i) {
                    c = objWordEn.MaskTargetChar(i);
                }
                else {
                    c = objWordEn.DummyChar(i - maskTargetCharNum);
                }

                ObjWord objWord = objWordJp.ObjWord;
                objWord.gameObject.SetActive(true);
                // Lowercased here, and CreateCharPoss later looks positions up by the object's
                // first text character, so both must use the same case.
                string letter = c.ToString().ToLower();
                objWord.SetText(letter);

                objWordJpsIndex++;

                CtrlWritingMode.GetInstance().AddPosInfoData(letter[0], objWordJp);
            }

            // Layout data is fetched by question order index, not by questionIndex.
            int orderIndex = ctrl.GetQuestionOrderIndexToQuestionIndex(questionIndex);
            CtrlWritingMode.WritingModeUnit modeUnitData = CtrlWritingMode.GetInstance().GetUnitData(orderIndex);
            CtrlWritingMode.GetInstance().CreateCharPoss(modeUnitData);
        }
    }


    public ObjWordJp Create(CtrlInputArea parentObj, Vector3 pos, int questionOrderIndex, int localIndex) {
        // For example, order index 2 and local index 1 give slot 9. Only local index 0 gets the
        // larger reading-mode collider size.
        int index = questionOrderIndex * 4 + localIndex;
        ObjWordJp ret = _objWordJps[index];
        ret.Entry(parentObj, pos, localIndex);
        if (0 == localIndex) {
            ret.SetSizeBoxCollider(_colliderSizeForReadingModeCorrectWord);
        }
        return ret;
    }

    public ObjWordJp CreateForRanking(CtrlInputArea parentObj, Vector3 pos, string jpWord, int questionIndex, int localIndex) {
        int index = questionIndex * 4 + localIndex;
        ObjWordJp ret = _objWordJps[index];
        ret.Entry(parentObj, pos, localIndex);
        {
            ObjWord objWord = ret.ObjWord;
            objWord.SetText(jpWord);
        }
        return ret;
    }

    public ObjWordJp CreateForWritingMode(CtrlInputArea parentObj, Vector3 pos, int questionIndex, int localIndex) {
        // For example, a question starting at slot 8 with local index 2 gives slot 10.
        int wordIndex = _objWordJpsIndexForWritingMode[questionIndex] + localIndex;
        ObjWordJp ret = _objWordJps[wordIndex];
        ResetForWritingMode(parentObj, ret, pos, localIndex);
        return ret;
    }

    public ObjWordJp ResetForWritingMode(CtrlInputArea parentObj, ObjWordJp objWordJp, Vector3 pos, int localIndex) {
        objWordJp.Entry(parentObj, pos, localIndex);
        // Entry runs first, then the collider width is overridden, so this also works on objects
        // that were already placed.
        objWordJp.SetWidthBoxCollider(_colliderWidthForWritingMode);
        return objWordJp;
    }
}
