/*
 * Holds writing-mode layout data per stage and turns it into screen positions for each question's
 * letter objects. Init takes the stage table from the assigned asset and maps row lengths to
 * position tables. LoadData picks the current stage, reading brush-up stages from
 * CtrlWordDataHistory. For each question the caller clears state, adds every letter object with
 * AddPosInfoData, then calls CreateCharPoss. That method places up to three rows from top to
 * bottom and gives each object the position of its first text character. Stage and unit lookups
 * throw exceptions carrying ids, mode and menu history when data is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class CtrlWritingMode : MonoBehaviour {

    private static CtrlWritingMode _instance = null;

    [System.Serializable]
    public class WritingModeStages {
        public WritingModeUnits[] stages;
    }
    [System.Serializable]
    public class WritingModeUnits {
        public int stageId;
        public WritingModeUnit[] units;
    }

    [System.Serializable]
    public class WritingModeUnit {
        /// <summary>
        /// Each row lists characters, each with an index into the position table chosen by that
        /// row's length.
        /// </summary>
        public CharPosInfo[] posIndexsTop;
        public CharPosInfo[] posIndexsMiddle;
        public CharPosInfo[] posIndexsButtom;
        public string dummyChars;
    }

    [System.Serializable]
    public struct CharPosInfo {
        public char c;
        /// <summary>
        /// Stored as a byte, so at most 255, and it must be below the length of the table for its
        /// row.
        /// </summary>
        public byte index;
    }

    // Unit数格納用
    WritingModeStages _data;
    /// <summary>
    /// Stage chosen by LoadData; the one-argument GetUnitData reads it.
    /// </summary>
    WritingModeUnits _currentStageData;

    [SerializeField, Header("ライティングモード用データ参照(ScriptableObject)")]
    private ScriptableObjectQuestionWritingModeData _scriptableObjectQuestionWritingModeData;

    [SerializeField, Header("横7文字並ぶ場合の座標テーブル")]
    protected Vector3[] _posTableUnit7;
    [SerializeField, Header("横6文字並ぶ場合の座標テーブル")]
    protected Vector3[] _posTableUnit6;
    [SerializeField, Header("横5文字並ぶ場合の座標テーブル")]
    protected Vector3[] _posTableUnit5;
    [SerializeField, Header("横3文字並ぶ場合の座標テーブル")]
    protected Vector3[] _posTableUnit3;
    /// <summary>
    /// 横N文字並ぶ場合の座標テーブル[文字数-1][座標データ番号]
    /// </summary>
    [SerializeField, Header("横N文字並ぶ場合の座標テーブル")]
    protected Vector3[][] _posTableUnit = new Vector3[7][];

    /// <summary>
    /// These three values lower the next row's base height according to how many letters the
    /// previous row had.
    /// </summary>
    [SerializeField, Header("上の段が文字数0個だった時のY増分")]
    protected float _addPosYValue0 = 0.5f;
    [SerializeField, Header("上の段が文字数1〜3個だった時のY増分")]
    protected float _addPosYValue1 = 1.0f;
    [SerializeField, Header("上の段が文字数4〜個だった時のY増分")]
    protected float _addPosYValue2 = 1.5f;


    /// <summary>
    /// Indexed by average character count minus one.
    /// </summary>
    [SerializeField, Header("英単語が下に落ちるまでの秒数")]
    protected float[] _wordEnMoveDurations;

    /// <summary>
    /// ステージ内平均文字数
    /// </summary>
    private int _stageAveCharNum = 0;

    /// <summary>
    /// Filled by LoadData with input areas 0 and 1; Update checks them.
    /// </summary>
    private CtrlInputArea[] _ctrlInputAreas = new CtrlInputArea[2];


    public static CtrlWritingMode GetInstance() {
        if (!_instance) {
            _instance = GameSystem.GetInstance().CtrlWritingMode;
        }
        return _instance;
    }

    public WritingModeStages Data {
        get { return _data; }
    }
    public WritingModeUnits CurrentStageData {
        get { return _currentStageData; }
        set { _currentStageData = value; }
    }
    public int StageAveCharNum {
        get { return _stageAveCharNum; }
        set { _stageAveCharNum = value; }
    }

    // stageIdからステージデータを取得
    public WritingModeUnits GetStageData(int stageId) {
        return _getStageData(stageId);
    }
    /// <summary>
    /// Linear search by stageId that returns the first match; when nothing matches, it throws with
    /// the stage, category, mode and menu history.
    /// </summary>
    private WritingModeUnits _getStageData(int stageId) {
        WritingModeUnits rWritingModeUnits = null;

        for (int i = 0; i < _data.stages.Length; i++) {
            if (stageId == _data.stages[i].stageId) {
                rWritingModeUnits = _data.stages[i];
                return rWritingModeUnits;
            }
        }
        if (rWritingModeUnits == null) {
            CtrlQuestion ctrl = CtrlQuestion.GetInstance();
            throw new System.Exception("WritingModeUnit.GetUnitData _getStageData is Null!!" + 
                "stageId: " + stageId +
                " categoryId: " + ctrl.CurrentCategoryId +
                " mode:" + GameSystem.GetInstance().Mode +
                " history:" + CtrlMenu.GetInstance().CreateMenuStacksString());
        }

        return rWritingModeUnits;
    }

    /// <summary>
    /// questionIndexは出題順IDを指定すること
    /// </summary>
    /// <param name="questionIndex"></param>
    /// <returns></returns>
    public WritingModeUnit GetUnitData(int questionIndex) {
        return GetUnitData(_currentStageData, questionIndex);
    }
    /// <summary>
    /// Three checks, each throwing with context: null stage data, null units, and an index at or
    /// past the unit count.
    /// </summary>
    public WritingModeUnit GetUnitData(WritingModeUnits stageData, int questionIndex) {
        if (stageData == null) {
            CtrlQuestion ctrl = CtrlQuestion.GetInstance();
            throw new System.Exception("WritingModeUnit.GetUnitData StageData is Null!!" +
                "questionIndex: " + questionIndex +
                " CurrentStageId:" + CtrlQuestion.GetInstance().CurrentStageId +
                " categoryId: " + ctrl.CurrentCategoryId +
                " mode:" + GameSystem.GetInstance().Mode +
                " history:" + CtrlMenu.GetInstance().CreateMenuStacksString());
        }

        WritingModeUnit[] units = stageData.units;
        if (units == null) {
            CtrlQuestion ctrl = CtrlQuestion.GetInstance();
            throw new System.Exception("WritingModeUnit.GetUnitData units is Null!!" +
                "questionIndex: " + questionIndex +
                " CurrentStageId:" + CtrlQuestion.GetInstance().CurrentStageId +
                " categoryId: " + ctrl.CurrentCategoryId +
                " mode:" + GameSystem.GetInstance().Mode +
                " history:" + CtrlMenu.GetInstance().CreateMenuStacksString());
        }
        if (units.Length <= questionIndex) {
            CtrlQuestion ctrl = CtrlQuestion.GetInstance();
            throw new System.Exception("WritingModeUnit.GetUnitData units.Length size over!!" +
                "questionIndex: " + questionIndex +
                " CurrentStageId:" + CtrlQuestion.GetInstance().CurrentStageId +
                " categoryId: " + ctrl.CurrentCategoryId +
                " mode:" + GameSystem.GetInstance().Mode +
                " history:" + CtrlMenu.GetInstance().CreateMenuStacksString());
        }
        return stageData.units[questionIndex];
    }

    public void LoadData(int stageId) {
        // Brush-up stages take their data from the word history instead of the stage table.
        if (CtrlQuestion.GetInstance().IsBrushUpStage(stageId)) {
            _currentStageData = CtrlWordDataHistory.GetInstance().GetWordDataHistoryWritingModeUnits(stageId);
        }
        else {
            _currentStageData = _getStageData(stageId);
        }

        _ctrlInputAreas[0] = GameSystem.GetInstance().CtrlInputArea(0);
        _ctrlInputAreas[1] = GameSystem.GetInstance().CtrlInputArea(1);
    }

    // -----------------------------------------------------

    public void Init() {
        // テーブルデータをScriptableObjectから作り直す
        _data = _scriptableObjectQuestionWritingModeData.dataStages;

        // Maps row length minus one to a table: 1 to 3 letters use the 3-wide table, 4 to 5 the
        // 5-wide, 6 the 6-wide and 7 the 7-wide. Rows therefore hold 1 to 7 letters.
        _posTableUnit[0] = _posTableUnit3;
        _posTableUnit[1] = _posTableUnit3;
        _posTableUnit[2] = _posTableUnit3;
        _posTableUnit[3] = _posTableUnit5;
        _posTableUnit[4] = _posTableUnit5;
        _posTableUnit[5] = _posTableUnit6;
        _posTableUnit[6] = _posTableUnit7;
    }

    /// <summary>
    /// Letter-to-position map filled across one question's calls: AddPosInfoData seeds keys and
    /// CreateCharPoss overwrites them. ClearPosInfo empties both collections.
    /// </summary>
    private Dictionary<char, Vector3> _charDic = new Dictionary<char, Vector3>();
    private List<ObjWordJp> _objWordJps = new List<ObjWordJp>();

    public void ClearPosInfo() {
        _charDic.Clear();
        _objWordJps.Clear();
    }

    public void AddPosInfoData(char c, ObjWordJp objWordJp) {
        // Resets the position so a reused pool object does not carry the previous question's spot.
        objWordJp.PosForWriting = Vector3.zero;

        // 同文字複数で来ていたら無視する
        if (_charDic.ContainsKey(c) == false) {
            _charDic.Add(c, Vector3.zero);
        }

        _objWordJps.Add(objWordJp);
    }

    /// <summary>
    /// 上中下の３行の座標情報に対して、座標情報のインデックスから位置を取り出してCharPosを作る。
    /// </summary>
    /// <param name="posIndexs"></param>
    /// <param name="baseY"></param>
    private void _CreateCharPoss(CharPosInfo[] posIndexs, float baseY, Dictionary<char, Vector3> charDic) {
        int maxPos = posIndexs.Length;
        // An empty row places nothing, but CreateCharPoss still lowers the base height for it.
        if (maxPos == 0) {
            return;
        }

        Vector3[] tablePoss = _posTableUnit[maxPos - 1];

        for (int i = 0; i < maxPos; i++) {
            char c = posIndexs[i].c;
            int index = posIndexs[i].index;
            Vector3 pos = tablePoss[index];
            // 高さを調整する
            pos.y += baseY;
            // The indexer overwrites existing keys and also adds letters that AddPosInfoData never
            // saw.
            charDic[c] = pos;
        }
    }

    /// <summary>
    /// 上中下の３行の座標情報に対して、各問題の情報を取得してCharPosを作る。
    /// </summary>
    /// <param name="unit"></param>
    public void CreateCharPoss(WritingModeUnit unit) {
        // All three row arrays must be non-null, since their Length is read.
        CharPosInfo[][] posIndexs = new CharPosInfo[3][]{
            unit.posIndexsTop,    // 上の段
            unit.posIndexsMiddle, // 真ん中の段
            unit.posIndexsButtom, // 下の段
        };

        float baseY = 0.0f;
        for (int i = 0; i < 3; i++) {
            CharPosInfo[] poss = posIndexs[i];

            _CreateCharPoss(poss, baseY, _charDic);
            // 次の高さ基準
            if (3 < poss.Length) {
                baseY -= _addPosYValue2;
            }
            else if (0 < poss.Length) {
                baseY -= _addPosYValue1;
            }
            else {
                baseY -= _addPosYValue0;
            }
        }

        // 座標情報をワードに適応する
        for (int i = 0; i < _objWordJps.Count; i++) {
            ObjWordJp objWordJp = _objWordJps[i];
            // Each object gets its letter's row position; letters added but absent from every row
            // keep Vector3.zero.
            char c = objWordJp.ObjWord.Text[0];
            objWordJp.PosForWriting = _charDic[c];
        }
    }

    /// <summary>
    /// Write画面内のP発音のJが下に落ちるまで秒数を取り出す
    /// </summary>
    /// <param name="stageAveCharNum"></param>
    /// <returns></returns>
    public float GetWordEnMoveDuration(int stageAveCharNum) {
        // stageAveCharNum must run from 1 to the array length; a value of 1 reads index 0.
        int index = stageAveCharNum - 1;
        return _wordEnMoveDurations[index];
    }

    private void Update() {
        // Works only in writing mode, once LoadData has cached the first input area and it has a
        // question order index other than -1.
        if (GameSystem.GetInstance().Mode != GameSystem.EMode.Writing) {
            return;
        }

        if (null == _ctrlInputAreas[0]) {
            return;
        }
        if (_ctrlInputAreas[0].QuestionOrderIndex == -1) {
            return;
        }

        if (_ctrlInputAreas[0].Index == _ctrlInputAreas[1].Index) {
        }
        if (_ctrlInputAreas[0].QuestionOrderIndex == _ctrlInputAreas[1].QuestionOrderIndex) {
        }
    }
}
