using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// Results screen shown after a stage. It draws the chart, then fills a sortable word list through
/// EnhancedScroller, and offers continue, next-stage, home and share actions.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Animator))]
public class ObjMenuResultDetail : ObjMenuBase, IEnhancedScrollerDelegate
{
    //-------------------------------------------------------------------------

    [SerializeField]
    private GameObject _buttonContinue = null;

    [SerializeField]
    private GameObject _buttonNext = null;

    [SerializeField]
    private EnhancedScroller _scroller = null;

    [SerializeField]
    private EnhancedScrollerCellView _cellViewPrefab = null;

    private IEnumerator _coroutine = null;

    [SerializeField]
    private float _chartViewDuration = 1.0f;

    [SerializeField]
    [Header("セルの高さ")]
    private int _cellViewHeight = 70;

    //-------------------------------------------------------------------------
    private static ObjMenuResultDetail _instance = null;
    /// <summary>
    /// Singleton fetched lazily from GameSystem. Unity's bool check on the object also treats a
    /// destroyed instance as missing, so it is fetched again.
    /// </summary>
    public static ObjMenuResultDetail GetInstance()
    {
        if (!_instance)
        {
            _instance = GameSystem.GetInstance().ObjMenuResultDetail;
        }
        return _instance;
    }

    //-------------------------------------------------------------------------
    //-------------------------------------------------------------------------
    private void Start()
    {
        // Shifts the scroller's rect by the negative screen adjust offset so the list lines up
        // with the adjusted layout.
        float adjustOffset = CtrlScreen.GetInstance().AdjustOffset;
        CtrlScreen.GetInstance().AadjustScrollRectTransform(_scroller.gameObject, -adjustOffset);
    }

    //-------------------------------------------------------------------------

    public IEnumerator InitScrollInstances()
    {
        // The delegate must be set before the reload, because the reload asks this class for the
        // cell count, sizes and views.
        _scroller.Delegate = this;
        CtrlScroller.GetInstance().ReloadScrollData(_scroller, true);
        yield return null;
    }

    public override void Open()
    {
        base.Open();

        // Close, ChangePrev and every button handler call StopAllCoroutines, so a half-finished
        // open never loads data after the screen is left.
        _coroutine = _open();
        StartCoroutine(_coroutine);
    }
    //-------------------------------------------------------------------------
    IEnumerator _open()
    {
        // Waits one frame so the setup done in base.Open settles before anything is built.
        yield return null;

        Debug.LogWarning("Enter the ResultDetailActivity==================");
        CtrlTTS.GetInstance().Android_OnShowInsertAD("false");

        // The chart is built only after _chartViewDuration seconds, and the list one frame after
        // the chart. With the default 1.0 the list fills just over a second after Open.
        yield return new WaitForSeconds(_chartViewDuration);
        CtrlChart.GetInstance().Create();

        yield return null;

        LoadData();
        yield return null;
    }

    public override void Close()
    {
        // Stop first so a pending _open cannot re-activate the scroller after it is hidden below.
        StopAllCoroutines();

        // 追加分の解放
        _scroller.RecycleAllCells();
        // Cells are recycled before the scroller is deactivated. LoadData turns it back on at the
        // next open.
        _scroller.gameObject.SetActive(false);

        // Word history is saved on every close, whichever way the screen is left.
        CtrlWordDataHistory.GetInstance().Save();

        CtrlChart.GetInstance().Clear();

        base.Close();
    }

    public override void ChangePrev()
    {
        StopAllCoroutines();
        CtrlMenu.GetInstance().ChangeMenu(this, CtrlMenu.GetInstance().PopMenuObj(), true);
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// override type 
    /// </summary>
    protected override void OnEnable()
    {
        CtrlQuestion ctrlQuestion = CtrlQuestion.GetInstance();
        // Continue is always shown. Next appears only when the current stage is already cleared
        // and is neither a ranking nor a brush-up stage.
        if (ctrlQuestion.IsAlreadyClearCurrentStage() && !ctrlQuestion.IsRankingStage() && !ctrlQuestion.IsBrushUpStage())
        {
            _buttonContinue.SetActive(true);
            _buttonNext.SetActive(true);
        }
        else {
            _buttonContinue.SetActive(true);
            _buttonNext.SetActive(false);
        }

        // Button visibility is set before the base enable and the button animation, so the
        // animation runs on the final set of buttons.
        base.OnEnable();
        StartAnimButtons();
    }

    public void OnClickButtonHome()
    {
        StopAllCoroutines();

        // リセット（ 次回チャレンジ時の速度表示が残ってる時があるため ）
        CtrlWordSpeed.GetInstance().Reset();

        int clearCount = CtrlQuestion.GetInstance().GetAlreadyClearExamStageNum();
        // With no exam stage cleared yet, home goes straight to the title. Otherwise the shortcut
        // message box is opened instead of changing menu.
        if (1 > clearCount)
        {
            CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuTitle.GetInstance(), false);
            Debug.Log("OnClickButtonHome $$$");
        }
        else
        {
            ObjMsgBoxMenuShortCut.GetInstance().Open();
        }
    }

    public void OnClickButtonStart()
    {
        StopAllCoroutines();

        ObjMenuBase objMenuNext = null;

        // A brush-up stage restarts in the brush-up menu, any other stage in practice. Both are
        // forced to open their option screen first.
        if ( CtrlQuestion.GetInstance().IsBrushUpStage() )
        {
            objMenuNext = ObjMenuBrushUp.GetInstance();
            // 強制的にオプション画面を開く
            ObjMenuBrushUp objMenu = objMenuNext as ObjMenuBrushUp;
            objMenu.IsForceOpenSelectOption = true;
        }
        else {
            objMenuNext = ObjMenuPractice.GetInstance();
            // 強制的にオプション画面を開く
            ObjMenuPractice objMenu = objMenuNext as ObjMenuPractice;
            objMenu.IsForceOpenSelectOption = true;
        }

        // The menu stack is cleared, so going back from the next menu lands on the category menu
        // through SwapBackMenu.
        CtrlMenu.GetInstance().ResetMenuStack();
        CtrlMenu.GetInstance().SwapBackMenu = ObjMenuCategory.GetInstance();

        CtrlMenu.GetInstance().ChangeMenu(this, objMenuNext, false);
    }

    public void OnClickButtonNextStage() {
        StopAllCoroutines();

        // リセット（ 次回チャレンジ時の速度表示が残ってる時があるため ）
        CtrlWordSpeed.GetInstance().Reset();

        CtrlMenu.GetInstance().ResetMenuStack();
        CtrlMenu.GetInstance().SwapBackMenu = ObjMenuCategory.GetInstance();

        int currentStageIndex = CtrlQuestion.GetInstance().CurrentStageIndex;
        int nextStageId = CtrlQuestion.GetInstance().GetNextStageId(currentStageIndex);

        ObjMenuBase objMenuNext = ObjMenuPractice.GetInstance();

        // -1 means there is no next stage. In that case the player is sent to the category menu
        // instead.
        if (nextStageId != -1) {
            CtrlQuestion ctrlQuestion = CtrlQuestion.GetInstance();
            // CurrentStageId receives the stage id converted to a local index within the current
            // category, not the raw id.
            int next = ctrlQuestion.GetStageIdToLocalIndex(nextStageId, ctrlQuestion.CurrentCategoryId);
            CtrlQuestion.GetInstance().CurrentStageId = next;

            // 強制的にオプション画面を開く
            ObjMenuPractice objMenu = objMenuNext as ObjMenuPractice;
            if (objMenu) 
            {
                objMenu.IsForceOpenSelectOption = true;
            }
        }
        else
        {
            objMenuNext = ObjMenuCategory.GetInstance();
        }

        CtrlMenu.GetInstance().ChangeMenu(this, objMenuNext, false);
    }

    public void OnClickButtonShare()
    {
        ObjModalSns.GetInstance().Open();
    }

    //-------------------------------------------------------------------------

    public void ReloadData(ObjMenuViewUnits.ESortOrder sortOrder)
    {
        CtrlQuestion ctrlQuestion = CtrlQuestion.GetInstance();
        // Re-sorts ViewDatas by the given order. The following reload then reads the sorted list.
        ctrlQuestion.GetSortedDataScrollViewUnit(sortOrder);

        CtrlScroller.GetInstance().ReloadScrollData(_scroller);
    }

    void LoadData() {
        _scroller.gameObject.SetActive(true);

        CtrlQuestion ctrlQuestion = CtrlQuestion.GetInstance();
        ctrlQuestion.GetResultDataScrollViewUnit();

        // Restores the saved sort order. Normal is the order the result data already comes in, so
        // re-sorting is skipped for it.
        ObjMenuViewUnits.ESortOrder sortOrder = (ObjMenuViewUnits.ESortOrder)CtrlSaveData.GetInstance().LoadMenuResultViewUnitsSortOrder();
        if (sortOrder != ObjMenuViewUnits.ESortOrder.Normal) {
            ctrlQuestion.GetSortedDataScrollViewUnit(sortOrder);
        }

        CtrlScroller.GetInstance().ReloadScrollData(_scroller);
    }   


    #region EnhancedScroller Handlers.
    /// <summary>
    /// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
    /// </summary>
    /// <param name="scroller">The scroller that is requesting the data size</param>
    /// <returns>The number of cells</returns>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return CtrlQuestion.GetInstance().ViewDatas.Count;
    }

    /// <summary>
    /// This tells the scroller what the size of a given cell will be. Cells can be any size and do not have
    /// to be uniform. For vertical scrollers the cell size will be the height. For horizontal scrollers the
    /// cell size will be the width.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell size</param>
    /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
    /// <returns>The size of the cell</returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every row uses the same height, _cellViewHeight (default 70).
        return _cellViewHeight;
    }

    /// <summary>
    /// Gets the cell to be displayed. You can have numerous cell types, allowing variety in your list.
    /// Some examples of this would be headers, footers, and other grouping cells.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell</param>
    /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
    /// <param name="cellIndex">The index of the list. This will likely differ from the dataIndex if the scroller is looping</param>
    /// <returns>The cell for the scroller to use</returns>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        SmallList<CtrlQuestion.DataScrollViewUnit> viewDatas = CtrlQuestion.GetInstance().ViewDatas;

        // The cast assumes the prefab carries ObjMenuViewUnitsCell. Renaming by data index, e.g.
        // "Cell3", keeps recycled cells identifiable.
        ObjMenuViewUnitsCell cell = scroller.GetCellView(_cellViewPrefab) as ObjMenuViewUnitsCell;
        cell.name = string.Format("Cell{0}", dataIndex);
        cell.SetData(scroller, viewDatas[dataIndex]);
        return cell;
    }

    #endregion
}
