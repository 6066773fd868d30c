/*
 * Practice menu listing a category's stage buttons. On open it shows the category's mastery rate
 * under the label stored by the category button. On enable, a coroutine activates as many buttons
 * as the category has stages, sets their lock states, optionally opens the option modal, then
 * enables the buttons and shows lock icons or rates and stars. A stage click stores CurrentStageId
 * and opens the option modal. While IsForceOpenSelectOption is set, back and stage clicks are
 * ignored; the coroutine or Close clears it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ObjMenuPractice : ObjMenuBase
{
    private static ObjMenuPractice _instance = null;

    [SerializeField]
    protected GameObject _stageButtonRoot;

    [SerializeField]
    protected ObjFillingMasterRate _objFillingMasterRate;

    protected IEnumerator _coroutine;

    /// <summary>
    /// Cache of the stage buttons, refilled by the coroutine and filled on demand elsewhere. It
    /// holds only buttons that were active when it was captured.
    /// </summary>
    protected ObjMenuButtonStage[] _buttonChildrens;

    [SerializeField]
    protected float _lockIconDelayStart = 1f;

    [SerializeField]
    protected float _lockIconDelayAdd = 0.2f;

    [SerializeField]
    [Header("ボタンアニメ開始インターバル")]
    protected float _buttonAnimationInterval = 0.07f;

    private bool _isForceOpenSelectOption;

    public static ObjMenuPractice GetInstance()
    {
        if (!_instance)
        {
            _instance = GameSystem.GetInstance().ObjMenuPractice;
        }
        return _instance;
    }

    public bool IsForceOpenSelectOption
    {
        get
        {
            return _isForceOpenSelectOption;
        }
        set
        {
            _isForceOpenSelectOption = value;
        }
    }

    public override void Open()
    {
        base.Open();
        CtrlMsgBox.GetInstance().CheckMenuPractice();
        int currentCategoryId = CtrlQuestion.GetInstance().CurrentCategoryId;
        int categoryTotalMasterRate = CtrlQuestion.GetInstance().GetCategoryTotalMasterRate(currentCategoryId);
        string categoryLabel = CtrlGameUi.GetInstance().GetCategoryLabel();
        _objFillingMasterRate.Open(categoryTotalMasterRate, categoryLabel);
    }

    public override void Close()
    {
        if (_buttonChildrens == null)
        {
            // Close can run before the coroutine has filled the cache, so the cache is filled here
            // if needed.
            _buttonChildrens = _stageButtonRoot.GetComponentsInChildren<ObjMenuButtonStage>(false);
        }
        foreach (ObjMenuButtonStage objMenuButtonStage in _buttonChildrens)
        {
            if (objMenuButtonStage.gameObject.activeSelf)
            {
                // Disabling clears stars and sliders so a reopened menu starts blank.
                objMenuButtonStage.SetEnable(false);
            }
        }
        StopAllCoroutines();
        _coroutine = null;
        _isForceOpenSelectOption = false;
        base.Close();
    }

    public override void ChangePrev()
    {
        if (!_isForceOpenSelectOption)
        {
            CtrlMenu.GetInstance().ChangeMenu(this, CtrlMenu.GetInstance().PopMenuObj(), true);
        }
    }

    public void ChangeNext(int stageIndex)
    {
        if (!_isForceOpenSelectOption)
        {
            CtrlQuestion.GetInstance().CurrentStageId = stageIndex;
            ObjModalSelectOption.GetInstance().Open();
        }
    }

    private void _checkEnableStageButton()
    {
        int childIndex = 0;
        int currentCategoryId = CtrlQuestion.GetInstance().CurrentCategoryId;
        int stageNumberWithinCategory = CtrlQuestion.GetInstance().GetStageNumberWithinCategory(currentCategoryId);
        foreach (Transform item in _stageButtonRoot.transform)
        {
            // The first N children stay active, where N is the category's stage count. For
            // example, 8 stages with 10 children hides the last two.
            if (childIndex >= stageNumberWithinCategory)
            {
                item.gameObject.SetActive(false);
            }
            else
            {
                item.gameObject.SetActive(true);
            }
            childIndex++;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        _coroutine = _start();
        StartCoroutine(_coroutine);
    }

    protected virtual IEnumerator _start()
    {
        bool isWait = true;
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            isWait = false;
        }
        if (isWait)
        {
            yield return null;
        }
        // Activation must come first, because GetComponentsInChildren(false) then skips the hidden
        // buttons.
        _checkEnableStageButton();
        _buttonChildrens = _stageButtonRoot.GetComponentsInChildren<ObjMenuButtonStage>(false);
        foreach (ObjMenuButtonStage objMenuButtonStage in _buttonChildrens)
        {
            if (objMenuButtonStage.gameObject.activeSelf)
            {
                int stageIndex = objMenuButtonStage.StageIndex;
                int stageIdFromllIndex = CtrlQuestion.GetInstance().GetStageIndexToStageId(stageIndex);
                objMenuButtonStage.IsLock = CtrlQuestion.GetInstance().CheckLockStage(stageIdFromllIndex);
                // The lock state is stored while icons are still hidden; the icons appear in the
                // later loop.
                objMenuButtonStage.StartLock(false);
            }
        }
        if (isWait)
        {
            yield return null;
        }
        yield return null;
        // When a forced open was requested, the modal opens before the buttons appear. It then
        // waits five frames (unless in the simple visual level) and clears the flag so clicks work
        // again.
        if (_isForceOpenSelectOption)
        {
            ObjModalSelectOption.GetInstance().Open();
            if (isWait)
            {
                yield return null;
                yield return null;
                yield return null;
                yield return null;
                yield return null;
            }
            _isForceOpenSelectOption = false;
        }
        int ctr = 0;
        foreach (ObjMenuButtonStage objMenuButtonStage in _buttonChildrens)
        {
            if (!objMenuButtonStage.gameObject.activeSelf)
            {
                continue;
            }
            objMenuButtonStage.SetEnable(true);
            bool isLock = objMenuButtonStage.IsLock;
            _startLockIcon(objMenuButtonStage, isLock);
            // Only every fifth active button yields, so buttons appear in groups of five; with 12
            // buttons, pauses follow the 1st, 6th and 11th. If the button at a pause point is
            // locked, it waits _buttonAnimationInterval instead of one frame.
            if (ctr++ % 5 == 0)
            {
                if (isWait)
                {
                    if (isLock)
                    {
                        yield return new WaitForSeconds(_buttonAnimationInterval);
                    }
                    else
                    {
                        yield return null;
                    }
                }
            }
        }
        _coroutine = null;
    }

    protected void _startLockIcon(ObjMenuButtonStage objMenuButtonStage, bool isLock)
    {
        // The button's stage index is converted to a stage id for the play-info lookups.
        int stageIdFromllIndex = CtrlQuestion.GetInstance().GetStageIndexToStageId(objMenuButtonStage.StageIndex);
        if (isLock)
        {
            objMenuButtonStage.StartLock(true);
            // Locked stages show the lock icon, -1 on the slider and no stars.
            objMenuButtonStage.SetMasterRate(-1, 0f);
            objMenuButtonStage.SetStar(0);
        }
        else
        {
            int stagePlayInfoStageMasterRate = CtrlQuestion.GetInstance().GetStagePlayInfoStageMasterRate(stageIdFromllIndex);
            objMenuButtonStage.SetMasterRate(stagePlayInfoStageMasterRate, 0f);
            int stagePlayInfoMaxStarNum = CtrlQuestion.GetInstance().GetStagePlayInfoMaxStarNum(stageIdFromllIndex);
            objMenuButtonStage.SetStar(stagePlayInfoMaxStarNum);
        }
    }

    public ObjMenuButtonStage GetObjMenuButtonStageFromStageIndex(int stageIndex)
    {
        if (_buttonChildrens == null)
        {
            _buttonChildrens = _stageButtonRoot.GetComponentsInChildren<ObjMenuButtonStage>(false);
        }
        // Linear search over the cached buttons, returning null when no cached button has that
        // index.
        foreach (ObjMenuButtonStage objMenuButtonStage in _buttonChildrens)
        {
            if (stageIndex == objMenuButtonStage.StageIndex)
            {
                return objMenuButtonStage;
            }
        }
        return null;
    }

    public string GetStageLabel(int stageId, int categoryId)
    {
        // No label is given during the tutorial or for ranking stages.
        if (CtrlTutorial.GetInstance().IsEnable() || CtrlQuestion.GetInstance().IsRankingStage())
        {
            return string.Empty;
        }
        // The stage id is mapped to its index within the category to find the matching button.
        int stageIdToLocalIndex = CtrlQuestion.GetInstance().GetStageIdToLocalIndex(stageId, categoryId);
        if (CtrlQuestion.GetInstance().IsBrushUpStage(stageId))
        {
            return ObjMenuBrushUp.GetInstance().GetObjMenuButtonStageFromStageIndex(stageIdToLocalIndex);
        }
        ObjMenuButtonStage objMenuButtonStageFromStageIndex = GetObjMenuButtonStageFromStageIndex(stageIdToLocalIndex);
        if (null == objMenuButtonStageFromStageIndex)
        {
            // An empty string is returned when no cached button matches.
            return string.Empty;
        }
        return objMenuButtonStageFromStageIndex.GetStageLabel();
    }
}
