/*
 * Information list menu backed by an EnhancedScroller, supplying the cell count, a fixed cell
 * height and cell views built from the serialized information array. Entries are filtered by
 * target, shown last-first, and flagged new unless the saved read history marks them as read.
 * LoadSaveData builds and saves that history, and cells call UpdateSaveData when opened. If the
 * array length differs from the saved history and an unread, shown entry remains, IsForceDisplay
 * becomes true.
 */
using System;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;

public class ObjMenuInformation : ObjMenuBase, IEnhancedScrollerDelegate
{
    public enum EInformationType
    {
        ButtonOnlyOk,
        ButtonNormal,
        ButtonShop,
        ButtonNormalAndNewBgm,
        ButtonReviewAndSns,
        ButtonSnsAndSettingVisual,
        ButtonSnsAndScreenColor,
        ButtonReviewAndSettingVisual
    }

    public enum EInformationTarget
    {
        All,
        onlyIos,
        onlyAndroid
    }

    [Serializable]
    public class DataInformationCell
    {
        public EInformationType _type;

        public string _title;

        [Multiline]
        public string _main;

        public string _url;

        public int _option;

        public int _option2;

        /// <summary>
        /// Index is the entry's position in _infomationArray and is the key into the saved read
        /// history.
        /// </summary>
        private int _index;

        private bool _isNew;

        public EInformationTarget _target;

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }

        public bool IsNew
        {
            get
            {
                return _isNew;
            }
            set
            {
                _isNew = value;
            }
        }
    }

    private static ObjMenuInformation _instance = null;

    [SerializeField]
    private EnhancedScroller scroller;

    [SerializeField]
    private EnhancedScrollerCellView _cellViewPrefab;

    [SerializeField]
    [Header("インフォメーション配列")]
    private DataInformationCell[] _infomationArray;

    [SerializeField]
    private float _enablePlayViewUnitDuration = 1f;

    [SerializeField]
    [Header("セルの高さ")]
    private int _cellViewHeight = 70;

    /// <summary>
    /// One flag per information entry, true once read. It is loaded lazily and saved on every
    /// change.
    /// </summary>
    private bool[] _saveDataArray;

    private bool _isForceDisplay;

    private int _cellCount;

    private SmallList<DataInformationCell> _viewDatas;

    public bool IsForceDisplay
    {
        get
        {
            return _isForceDisplay;
        }
    }

    public static ObjMenuInformation GetInstance()
    {
        if (!_instance)
        {
            _instance = GameSystem.GetInstance().ObjMenuInformation;
        }
        return _instance;
    }

    private void Start()
    {
        // The scroller calls back into this object for the cell count, cell size and cell views.
        scroller.Delegate = this;
    }

    public override void Open()
    {
        base.Open();
        Reload();
    }

    public void Reload()
    {
        CtrlScroller.GetInstance().ReloadScrollData(scroller, false);
    }

    public override void Close()
    {
        scroller.RecycleAllCells();
        base.Close();
    }

    public override void ChangePrev()
    {
        CtrlMenu.GetInstance().ResetMenuStack(null);
        CtrlMenu.GetInstance().ChangeMenu(this, CtrlMenu.GetInstance().PopMenuObj(), true);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        StartAnimButtons();
    }

    private int _countCellNum()
    {
        if (_infomationArray == null)
        {
            return 0;
        }
        int count = 0;
        for (int i = 0; i < _infomationArray.Length; i++)
        {
            // Entries not meant for this platform are left out of the count.
            if (!_checkDisplayTarget(_infomationArray[i]))
            {
                continue;
            }
            count++;
        }
        return count;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        // A positive count is cached, but a count of zero is recomputed on every call.
        if (1 > _cellCount)
        {
            _cellCount = _countCellNum();
        }
        return _cellCount;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return _cellViewHeight;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        try
        {
            // The view list is rebuilt for each requested cell, so dataIndex indexes the filtered,
            // reversed list.
            SmallList<DataInformationCell> dataList = CreateDataInformationCell();
            ObjMenuInformationCell objMenuInformationCell = scroller.GetCellView(_cellViewPrefab) as ObjMenuInformationCell;
            objMenuInformationCell.name = $"Cell{dataIndex}";
            objMenuInformationCell.SetData(dataList[dataIndex]);
            return objMenuInformationCell;
        }
        catch (Exception exception)
        {
            // Any failure is logged and the scroller receives a null cell view.
            Debug.LogException(exception, this);
            return null;
        }
    }

    private bool _checkDisplayTarget(DataInformationCell informationData)
    {
        try
        {
            // All and onlyAndroid entries are shown; onlyIos and any other value are not.
            if (informationData._target == EInformationTarget.All)
            {
                return true;
            }
            if (informationData._target == EInformationTarget.onlyAndroid)
            {
                return true;
            }
        }
        catch (Exception exception)
        {
            Debug.LogException(exception, this);
        }
        return false;
    }

    public SmallList<DataInformationCell> CreateDataInformationCell()
    {
        if (_viewDatas == null)
        {
            _viewDatas = new SmallList<DataInformationCell>();
        }
        _viewDatas.Clear();
        if (_saveDataArray == null)
        {
            LoadSaveData();
        }
        // Every entry is marked new unless its saved flag is set.
        for (int i = 0; i < _infomationArray.Length; i++)
        {
            _infomationArray[i].Index = i;
            _infomationArray[i].IsNew = true;
            if (_saveDataArray[i])
            {
                _infomationArray[i].IsNew = false;
            }
        }
        // Walking backwards puts the last array entry at the top, so entries 0 to 4 are listed as
        // 4, 3, 2, 1, 0 after filtering.
        for (int i = _infomationArray.Length - 1; i >= 0; i--)
        {
            if (!_checkDisplayTarget(_infomationArray[i]))
            {
                continue;
            }
            _viewDatas.Add(_infomationArray[i]);
        }
        return _viewDatas;
    }

    public void LoadSaveData()
    {
        _isForceDisplay = false;
        try
        {
            int infoCount = _infomationArray.Length;
            _saveDataArray = CtrlSaveData.GetInstance().LoadInformationHistory();
            if (_saveDataArray == null)
            {
                // With no saved history every entry counts as read, so nothing is flagged new on a
                // first run.
                _saveDataArray = new bool[infoCount];
                for (int i = 0; i < infoCount; i++)
                {
                    _saveDataArray[i] = true;
                }
            }
            int savedCount = _saveDataArray.Length;
            // The history is resized only when the lengths differ. Saved flags are copied over and
            // any added slots start unread, so 5 saved flags and 7 entries leaves slots 5 and 6
            // false.
            if (savedCount != infoCount)
            {
                bool[] resizedArray = new bool[infoCount];
                for (int j = 0; j < infoCount; j++)
                {
                    resizedArray[j] = false;
                }
                for (int k = 0; k < savedCount && k < infoCount; k++)
                {
                    resizedArray[k] = _saveDataArray[k];
                }
                _saveDataArray = resizedArray;
                for (int l = 0; l < infoCount; l++)
                {
                    if (_saveDataArray[l])
                    {
                        continue;
                    }
                    // An unread entry that is not shown on this platform is marked read so it
                    // never counts. Any unread entry that is shown sets _isForceDisplay.
                    if (!_checkDisplayTarget(_infomationArray[l]))
                    {
                        _saveDataArray[l] = true;
                    }
                    else
                    {
                        _isForceDisplay = true;
                    }
                }
            }
            // The history, possibly resized, is written back on every load.
            CtrlSaveData.GetInstance().SaveInformationHistory(_saveDataArray);
        }
        catch (IndexOutOfRangeException exception)
        {
            Debug.LogException(exception, this);
        }
    }

    public void UpdateSaveData(int infomationIndex)
    {
        // Marks the entry as read by its array index and saves immediately. The history must
        // already be loaded.
        _saveDataArray[infomationIndex] = true;
        CtrlSaveData.GetInstance().SaveInformationHistory(_saveDataArray);
    }
}
