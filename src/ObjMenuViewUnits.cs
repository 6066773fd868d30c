//----------------------------------------------------------------------
// ObjMenuViewUnits.cs
//----------------------------------------------------------------------

using UnityEngine;
using System.Collections;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// ObjMenuViewUnitsクラス.
/// </summary>
public class ObjMenuViewUnits : ObjMenuBase , IEnhancedScrollerDelegate
{
    // インスタンス.
    private static ObjMenuViewUnits _instance = null;

    /// <summary>
    /// The scroller for the word list. InitScrollInstances makes this object its delegate, and the
    /// data comes from CtrlQuestion.ViewDatas.
    /// </summary>
    [SerializeField]
    private EnhancedUI.EnhancedScroller.EnhancedScroller scroller;
    /// <summary>
    /// Prefab given to the scroller for recycling. GetCellView casts each view to
    /// ObjMenuViewUnitsCell, so the prefab must carry that component.
    /// </summary>
    [SerializeField]
    private EnhancedUI.EnhancedScroller.EnhancedScrollerCellView _cellViewPrefab;

    /// <summary>
    /// Shows the stage's mastery percent and its category and stage label when Open runs.
    /// </summary>
    [SerializeField]
    private ObjFillingMasterRate _objFillingMasterRate;

    /// <summary>
    /// Shown or hidden on each Open according to the saved voice icon setting.
    /// </summary>
    [SerializeField]
    [Header("発音ナビアイコン")]
    private GameObject _objMenuViewUnitsCelIconVoice;


    /// <summary>
    /// Open only turns this palette on, when EditWordMasterRate is true; nothing in this class
    /// turns it off.
    /// </summary>
    [SerializeField]
    private GameObject _rootEditWordMasterRate = null;


    /// <summary>
    /// Decides whether Open shows the mastery editing palette.
    /// </summary>
    private bool _editWordMasterRate = false;
    public bool EditWordMasterRate
    {
        get { return _editWordMasterRate; }
        set { _editWordMasterRate = value; }
    }


    /// <summary>
    /// LoadData casts the saved sort order from an int into this enum, so the member order must
    /// stay fixed for saved values to keep their meaning. Normal (0) means the data is left
    /// unsorted.
    /// </summary>
    public enum ESortOrder
    {
        Normal = 0,
        MasterRateAsc,      // 習得度昇順 
        MasterRateDec,      // 習得度降順
        AlphabetAsc,        // アルファベット昇順
        AlphabetDec,        // アルファベット降順
        CorrectAsc,         // 正解回数昇順
        CorrectDec,         // 正解回数降順
    }

    [SerializeField]
    private ESortOrder _status = ESortOrder.Normal;
    public ESortOrder Status
    {
        get { return _status; }
        set { _status = value; }
    }

    [SerializeField]
    private float _enablePlayViewUnitDuration = 1.0f;
    /// <summary>
    /// GetCellViewSize returns this value for every index, so all rows have the same height.
    /// </summary>
    [SerializeField]
    [Header("セルの高さ")]
    private int _cellViewHeight = 70;

    /// <summary>
    /// インスタンスのゲッター
    /// </summary>
    public static ObjMenuViewUnits GetInstance()
    {
        // Resolved lazily from GameSystem on first call and cached in the static field afterwards.
        if (_instance == null)
        {
            _instance = GameSystem.GetInstance().ObjMenuViewUnits;
        }
        return _instance;
    }

    /// <summary>
    /// 初期化する
    /// </summary>
    private void Start()
    {
        // スクロールルレクトトランスフォームを調整する.
        CtrlScreen.GetInstance().AadjustScrollRectTransform(scroller.gameObject);
    }

    #region 一時イニシャライズ

    

    /// <summary>
    /// インスタンスの初期化
    /// </summary>
    public IEnumerator InitScrollInstances()
    {
       

        // スクロール初期設定をする
        scroller.Delegate = this;
        // 表示単語リロード
        CtrlScroller.GetInstance().ReloadScrollData(scroller, true);

        // The delegate is set before ReloadScrollData, which passes true here. Every other reload
        // in this class passes false.
        yield return null;
    }


    #endregion // イニシャライズ

    /// <summary>
    /// メニューを開く.
    /// </summary>
    public override void Open()
    {
        // 親処理
        base.Open();
        // データを読み込む
        LoadData();

        // The voice icon follows the saved setting each time the menu opens.
        if (CtrlSaveData.GetInstance().LoadIconVoice())
        {
            _objMenuViewUnitsCelIconVoice.SetActive(true);
        }
        else
        {
            _objMenuViewUnitsCelIconVoice.SetActive(false);
        }


        //習得度設定パレットを開く.
        if (_editWordMasterRate == true)
        {
            // Opens the mastery editing palette when EditWordMasterRate is true.
            _rootEditWordMasterRate.SetActive(true);
        }

        // 習得度データ.
        int percent = CtrlQuestion.GetInstance().GetStagePlayInfoStageMasterRate();
        // ステージのカテゴリと番号.
        string categoryAndStageLabel = CtrlQuestion.GetInstance().GetCategoryAndStageLabel();
        // The percent and label are read from the current stage info in CtrlQuestion each time the
        // menu opens.
        _objFillingMasterRate.Open(percent, categoryAndStageLabel);
    }

    /// <summary>
    /// メニューを閉じる.
    /// </summary>
    public override void Close()
    {
        // 表示単語リセット
        scroller.RecycleAllCells();
        // 学習履歴の保存.
        CtrlWordDataHistory.GetInstance().Save();
        // 親処理
        base.Close();
    }

    /// <summary>
    /// 戻るボタンが押された.
    /// </summary>
    public override void ChangePrev()
    {
        // ステートを取得.
        ObjMenuBase prevMenu = CtrlMenu.GetInstance().PopMenuObj();
        // When going back to the practice menu, it is flagged to reopen its option selection.
        if (prevMenu is ObjMenuPractice)
        {
            ObjMenuPractice objMenuPractice = (prevMenu as ObjMenuPractice);
            objMenuPractice.IsForceOpenSelectOption = true;
        }

        // Changes back to the popped menu, passing true as the third argument.
        CtrlMenu.GetInstance().ChangeMenu(this, prevMenu, true);
    }

    /// <summary>
    /// 次に移動する.
    /// </summary>
    /// <param name="index">Index.</param>
    public void ChangeNext(int index)
    {
        // 画面から単語リストのステージを設定する.
        CtrlQuestion.GetInstance().CurrentStageId = index;
        // オプション選択を開く.
        ObjModalSelectOption.GetInstance().Open();
    }

    /// <summary>
    /// 有効.
    /// </summary>
    protected override void OnEnable()
    {
        // 親処理
        base.OnEnable();
        // ボタン展開時アニメーション.
        StartAnimButtons();
    }

    /// <summary>
    /// リロードデータ
    /// </summary>
    public void ReloadData(ESortOrder sortOrder)
    {
        // 単語データを、指定の順で並べてリストに格納する.
        CtrlQuestion.GetInstance().GetSortedDataScrollViewUnit(sortOrder);
        // 表示単語リロード
        CtrlScroller.GetInstance().ReloadScrollData(scroller, false);
    }


    /// <summary>
    /// データを読み込む.
    /// </summary>
    private void LoadData()
    {
        // データ読み込み
        CtrlQuestion.GetInstance().GetDataScrollViewUnit();
        // セーブに記録された並び順情報を取得する.
        ESortOrder savedSortOrder = (ESortOrder)CtrlSaveData.GetInstance().LoadViewUnitsSortOrder();
        // 0（Normal）の場合は、ソートしない.
        if (savedSortOrder != ESortOrder.Normal)
        {
            // 単語データを、指定の並びでソートする.
            CtrlQuestion.GetInstance().GetSortedDataScrollViewUnit(savedSortOrder);
        }
        // 表示単語リロード.
        CtrlScroller.GetInstance().ReloadScrollData(scroller, false);
    }

    #region スクロール設定
    /// <summary>
    /// Get number of cells
    /// </summary>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        // Counts the same CtrlQuestion list that LoadData and ReloadData fill and sort.
        SmallList<CtrlQuestion.DataScrollViewUnit> viewDatas = CtrlQuestion.GetInstance().ViewDatas;
        return viewDatas.Count;
    }

    /// <summary>
    /// Get size of cell view
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Ignores dataIndex, so every cell gets the same height.
        return _cellViewHeight;
    }

    /// <summary>
    /// Get cell view
    /// </summary>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        SmallList<CtrlQuestion.DataScrollViewUnit> viewDatas = CtrlQuestion.GetInstance().ViewDatas;
        // Reuses or creates a view from the prefab. The cast assumes the prefab carries
        // ObjMenuViewUnitsCell.
        ObjMenuViewUnitsCell cellView = scroller.GetCellView(_cellViewPrefab) as ObjMenuViewUnitsCell;
        // The view is renamed after its data index each time it is reused, so the name follows the
        // row it currently shows.
        cellView.name = "Cell" + dataIndex;
        // Binds the view to the word at dataIndex in ViewDatas.
        cellView.SetData(scroller, viewDatas[dataIndex]);
        return cellView;
    }
    #endregion // スクロール設定

    /// <summary>
    /// Maps the chosen button to a mastery rate and score, applies them to the current stage, and
    /// then goes back.
    /// </summary>
    public void OnClickButtoneEitWordMasterRate(int value)
    {
        // 習得度に代入する.
        int score = 0;
        int rate = 0;
        // Value 0 gives score 15000 and rate 100, value 1 gives 30000 and 100, value 2 gives 40000
        // and 100, and value 3 gives 0 and 0. Any other value keeps the initial 0 and 0, the same
        // result as value 3.
        switch (value)
        {
            case 0:
                score = 15000;
                rate = 100;
                break;
            case 1:
                score = 30000;
                rate = 100;
                break;
            case 2:
                score = 40000;
                rate = 100;
                break;
            case 3:
                score = 0;
                rate = 0;
                break;
            default:
                break;
        }
        _changeCurrentStageWordMasterRateAndScore(rate, score);

        // 単語リストに戻る.
        ChangePrev();
    }

    private void _changeCurrentStageWordMasterRateAndScore(int rate, int score)
    {
        // 単語データ取得.
        CtrlQuestion ctrlQuestion = CtrlQuestion.GetInstance();
        // スコアデータ取得.
        CtrlScore ctrlScore = CtrlScore.GetInstance();
        // プレイ回数を増やす.
        ctrlQuestion.AddStagePlayInfoPlayCount();
        // スコアが0より大きければ、スコアを変更する.
        if (0 < score)
        {
            // スコアデータにスコアを変更する.
            ctrlScore.SetScore(score);
            // 現在のステージ情報にスコアを変更する.
            ctrlQuestion.AddStagePlayInfoScoreHistory(score);
            // 獲得できる星数と次のステージを開放するかを算出する.
            ctrlScore.CalcGetStarAndNextStageOpen();
        }
        // 現在のステージ情報に習得度を記録する.
        bool notFillingMax = true;
        // Only a rate of exactly 100 clears notFillingMax. Example: value 3 gives rate 0, so
        // notFillingMax stays true.
        if (rate == 100)
        {
            notFillingMax = false;
        }
        ctrlQuestion.ResetStagePlayInfoStageMasterRate(notFillingMax);   // 習得度に 0 を代入
        ctrlQuestion.CopyStagePlayInfoWordDataNormalStageAndExamStage(); // 元データを保存
        ctrlQuestion.UpdateStagePlayInfoStageMasterRate();               // 元データを修正
        ctrlQuestion.UpdateStagePlayInfoStageMasterRateRefNormalStagesOrExamStage(); // 修正元データにミラー

        // Both saves come after the reset, copy, update and mirror steps, so the stored stage info
        // includes all of them.
        ctrlQuestion.SaveStagePlayInfo();                       // ステージ情報を保存する
        ctrlQuestion.SaveStagePlayInfoRefNormalStagesOrExamStage(); // テスト・単語リスト用ステージ情報を保存する
    }
}
