/*
 * Category menu that shows the overall mastery rate when opened. Each time it is enabled, a
 * coroutine first sets every active category button's lock state, then reveals lock icons or
 * mastery sliders one by one. Clicking a category or brush-up button stores the category id in
 * CtrlQuestion before switching menus, so the next menu can read it when it opens. Closing stops
 * the reveal coroutine.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ObjMenuCategory : ObjMenuBase
{
    private static ObjMenuCategory _instance = null;

    [SerializeField]
    private GameObject _categoryButtonRoot;

    [SerializeField]
    private ObjFillingMasterRate _objFillingMasterRate;

    [SerializeField]
    private ObjMenuButtonBrashUp _objMenuButtonBrashUp;

    [SerializeField]
    [Header("ボタンアニメ開始インターバル")]
    private float _buttonAnimationInterval = 0.7f;

    private IEnumerator _coroutine;

    public static ObjMenuCategory GetInstance()
    {
        // The instance is fetched lazily from GameSystem and cached. Unity's implicit bool is
        // false for a destroyed object, so it is fetched again in that case.
        if (!_instance)
        {
            _instance = GameSystem.GetInstance().ObjMenuCategory;
        }
        return _instance;
    }

    public override void Open()
    {
        base.Open();
        CtrlMsgBox.GetInstance().CheckMenuCategory();
        int totalMasterRate = CtrlQuestion.GetInstance().GetTotalMasterRate();
        _objFillingMasterRate.Open(totalMasterRate);
    }

    public override void Close()
    {
        // Stops the reveal coroutine so it does not keep updating buttons after the menu closes.
        StopAllCoroutines();
        _coroutine = null;
        base.Close();
    }

    public override void ChangePrev()
    {
        CtrlMenu.GetInstance().ChangeMenu(this, CtrlMenu.GetInstance().PopMenuObj(), true);
    }

    public void OnClickButtonCategory(int categoryId)
    {
        // Set before the switch because ObjMenuPractice.Open reads CurrentCategoryId to show that
        // category's rate.
        CtrlQuestion.GetInstance().CurrentCategoryId = categoryId;
        CtrlMenu.GetInstance().ChangeMenu(this, ObjMenuPractice.GetInstance(), false);
    }

    public void OnClickButtonBrushUp(int categoryId)
    {
        CtrlQuestion.GetInstance().CurrentCategoryId = categoryId;
        CtrlMenu.GetInstance().ChangeMenu(this, ObjMenuBrushUp.GetInstance(), false);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        StartAnimButtons();
        _coroutine = _start();
        StartCoroutine(_coroutine);
    }

    public void OnClickButtonOtherApp()
    {
        ObjMsgBoxDefault.GetInstance().OpenOtherApp();
    }

    private IEnumerator _start()
    {
        bool isWait = true;
        // In the simple visual level no frames are yielded, and every button is updated in one
        // pass.
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            isWait = false;
        }
        if (isWait)
        {
            yield return null;
        }
        ObjMenuButtonCategory[] children = _categoryButtonRoot.GetComponentsInChildren<ObjMenuButtonCategory>(false);
        foreach (ObjMenuButtonCategory objMenuButtonCategory in children)
        {
            // Icons are hidden while lock states are computed, then shown in the second loop.
            objMenuButtonCategory.StartLock(false);
            int stageId = objMenuButtonCategory.StageId;
            objMenuButtonCategory.IsLock = CtrlQuestion.GetInstance().CheckLockCategory(stageId);
        }
        if (isWait)
        {
            yield return null;
        }
        if (CtrlSaveData.GetInstance().LoadCheckOtherAppDateTime() <= DateTime.Now && !CtrlTTS.GetInstance().CheckPkgHamaru())
        {
        }
        if (isWait)
        {
            yield return null;
        }
        foreach (ObjMenuButtonCategory objMenuButtonCategory in children)
        {
            bool isLock = objMenuButtonCategory.IsLock;
            _startLockIcon(objMenuButtonCategory, isLock);
            if (isWait)
            {
                if (isLock)
                {
                    // A locked button pauses for _buttonAnimationInterval so each lock icon
                    // appears in turn. An unlocked button waits only one frame.
                    yield return new WaitForSeconds(_buttonAnimationInterval);
                }
                else
                {
                    yield return null;
                }
            }
        }
        _coroutine = null;
    }

    private void _startLockIcon(ObjMenuButtonCategory objMenuButtonCategory, bool isLock)
    {
        int stageId = objMenuButtonCategory.StageId;
        if (isLock)
        {
            // For a locked category the slider gets -1 instead of a rate.
            objMenuButtonCategory.StartLock(true);
            objMenuButtonCategory.SetMasterRate(-1);
            return;
        }
        int categoryTotalMasterRate = CtrlQuestion.GetInstance().GetCategoryTotalMasterRate(stageId);
        objMenuButtonCategory.SetMasterRate(categoryTotalMasterRate);
    }
}
