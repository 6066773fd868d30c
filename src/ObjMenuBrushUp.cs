/*
 * Stage selection menu for brush-up. On enable it runs the base button animation alongside its own
 * coroutine, which marks each stage button as locked or unlocked, then reveals the buttons one by
 * one with their lock icon, master rate and stars. Choosing a stage stores its id and opens the
 * option modal. While _isForceOpenSelectOption is set, the coroutine opens that modal itself, and
 * back and stage choices are ignored until a few frames later. The single instance is taken from
 * GameSystem on first use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjMenuBrushUp : ObjMenuBase
{
    protected IEnumerator _coroutine;

    [SerializeField]
    protected float _lockIconDelayStart = 1.0f;
    [SerializeField]
    protected float _lockIconDelayAdd   = 0.2f;

    [SerializeField, Header("ボタンアニメ開始インターバル")]
    protected float _buttonAnimationInterval = 0.07f;

    [SerializeField, Header("ボタンごとのアニメインターバル増分")]
    protected float _buttonAnimationAddInterval = 0.07f;

    protected ObjMenuButtonStage[] _buttonChildrens;

    private static ObjMenuBrushUp _instance = null;
    private bool _isForceOpenSelectOption = false;

    public static ObjMenuBrushUp GetInstance()
    {
        // Unity's boolean check also treats a destroyed instance as missing, so the instance is
        // fetched again in that case.
        if (!_instance)
        {
            _instance = GameSystem.GetInstance().ObjMenuBrushUp;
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
    }

    /// <summary>
    /// Stopping all coroutines here also stops _start. The force flag is reset so the next open
    /// behaves normally.
    /// </summary>
    public override void Close()
    {
        StopAllCoroutines();
        _coroutine = null;
        _isForceOpenSelectOption = false;
        base.Close();
    }

    public override void ChangePrev()
    {
        if (_isForceOpenSelectOption)
        {
            return;
        }

        var prevObj = CtrlMenu.GetInstance().PopMenuObj();
        // Returns to the menu popped from CtrlMenu's history.
        CtrlMenu.GetInstance().ChangeMenu(this, prevObj, true); ;
    }

    public void ChangeNext(int stageIndex)
    {
        if (_isForceOpenSelectOption)
        {
            return;
        }

        CtrlQuestion.GetInstance().CurrentStageId = stageIndex;
        ObjModalSelectOption.GetInstance().Open();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        StartAnimButtons();

        _coroutine = _start();
        StartCoroutine(_coroutine);
    }

    protected virtual IEnumerator _start()
    {
        yield return null;

        // The stage buttons, including inactive ones, are cached once, so later enables reuse the
        // same array.
        if (null == _buttonChildrens)
        {
            _buttonChildrens = gameObject.GetComponentsInChildren<ObjMenuButtonStage>(true);
        }

        // Five frames pass after the modal opens before the flag clears. Until then, ChangePrev
        // and ChangeNext ignore input.
        if (_isForceOpenSelectOption)
        {
            ObjModalSelectOption.GetInstance().Open();
            yield return null;
            yield return null;
            yield return null;
            yield return null;

            yield return null;

            _isForceOpenSelectOption = false;
        }

		// In this first pass, the lock state is read for every active button and StartLock(false)
		// is called before any button is revealed.
		foreach (var buttonChildren in _buttonChildrens)
        {
			if (!buttonChildren.gameObject.activeSelf)
			{
				continue;
			}

			int stageIndex = buttonChildren.StageIndex;
            buttonChildren.IsLock = CtrlQuestion.GetInstance().CheckLockStage(stageIndex);

			buttonChildren.StartLock(false);
        }

		yield return new WaitForSeconds(_buttonAnimationInterval);

		// The second pass reveals buttons one at a time, _buttonAnimationAddInterval apart. With
		// 0.07 s for both intervals, the first button appears at 0.07 s and the fourth at about
		// 0.28 s.
		foreach (var objMenuButton in _buttonChildrens)
        {
            if (!objMenuButton.gameObject.activeSelf)
            {
                continue;
            }

            objMenuButton.SetEnable(true);

			_startLockIcon(objMenuButton, objMenuButton.IsLock);

			yield return new WaitForSeconds(_buttonAnimationAddInterval);
        }

		_coroutine = null;
	}

	protected void _startLockIcon(ObjMenuButtonStage objMenuButtonStage, bool isLock)
	{
		int stageIndex = objMenuButtonStage.StageIndex;

		// Locked stages get StartLock(true), a master rate of -1 and zero stars. Unlocked stages
		// show their master rate and maximum star count from CtrlQuestion.
		if (isLock)
		{
            objMenuButtonStage.StartLock(true);
            objMenuButtonStage.SetMasterRate(-1, 0);
            objMenuButtonStage.SetStar(0);
        }
        else
        {
			int masterRate = CtrlQuestion.GetInstance().GetStagePlayInfoStageMasterRate(stageIndex);
			objMenuButtonStage.SetMasterRate(masterRate, 0);
			int maxStarNum = CtrlQuestion.GetInstance().GetStagePlayInfoMaxStarNum(stageIndex);
			objMenuButtonStage.SetStar(maxStarNum);
        }
    }

    /// <summary>
    /// Returns the stage label, not a button. The result is empty if the buttons are not cached yet
    /// or if no button has that StageIndex.
    /// </summary>
    public string GetObjMenuButtonStageFromStageIndex(int stageIndex)
    {
        if (null == _buttonChildrens)
        {
            return string.Empty;
        }
        foreach (var buttonChildren in _buttonChildrens)
        {
            if (stageIndex == buttonChildren.StageIndex)
            {
                return buttonChildren.GetStageLabel();
            }
        }
        return string.Empty;
    }
}
