/*
 * Navigation bar with menu, back and exit buttons plus a touch-blocking overlay. Callers choose
 * which buttons show. The combined menu-or-back control acts on whichever button is active,
 * preferring back. A press on it triggers only if no drag happened between pointer down and
 * pointer up.
 */
using UnityEngine;

public class ObjMenuNavigation : ObjMenuBase
{
    private static ObjMenuNavigation _instance = null;

    [SerializeField]
    private GameObject _buttonMenu;

    [SerializeField]
    private GameObject _buttonBack;

    [SerializeField]
    private GameObject _buttonExit;

    [SerializeField]
    private GameObject _overlayTouchBlock;

    private bool _entryButtonMenuOrBack;

    public static ObjMenuNavigation GetInstance()
    {
        if (!_instance)
        {
            _instance = GameSystem.GetInstance().ObjMenuNavigation;
        }
        return _instance;
    }

    public override void Open()
    {
        base.Open();
        if (_buttonRoot)
        {
            _buttonRoot.SetActive(true);
        }
    }

    public void SetOverlayTouchBlock(bool isActive)
    {
        _overlayTouchBlock.SetActive(isActive);
    }

    public override void Close()
    {
        base.Close();
    }

    public void SwitchMenuOrBackButton(bool isBackButton, bool isMenuButton, bool isExitButton)
    {
        _buttonBack.SetActive(isBackButton);
        _buttonMenu.SetActive(isMenuButton);
        _buttonExit.SetActive(isExitButton);
    }

    public void OnClickButtonMenu()
    {
        Debug.Log("OnClickButtonMenu");
        // Pause is requested only while the game UI object is active.
        if ((CtrlGameUi.GetInstance()).gameObject.activeSelf)
        {
            CtrlGameUi.GetInstance().OnClickButtonPause();
            Debug.Log("OnClickButtonMenu : pause");
        }
    }

    public void OnClickButtonPrev()
    {
        // An open modal is closed first; only when there is none does the current menu go back.
        if (CtrlModal.GetInstance().ActiveModal)
        {
            CtrlModal.GetInstance().ActiveModal.Close();
        }
        else if (CtrlMenu.GetInstance().NewMenu)
        {
            CtrlMenu.GetInstance().NewMenu.ChangePrev();
        }
    }

    public void OnClickButtonExit()
    {
        CtrlMenu.GetInstance().ProcessBackKey();
    }

    public void OnClickButtonMenuOrBack()
    {
        MoveMenuOrBack();
    }

    public void OnPointerDownMenuOrBack()
    {
        _entryButtonMenuOrBack = true;
    }

    public void OnDragMenuOrBack()
    {
        // Dragging cancels the pending press so that a scroll or swipe does not trigger
        // navigation.
        _entryButtonMenuOrBack = false;
    }

    public void OnPointerUpMenuOrBack()
    {
        Debug.Log("OnPointerUpMenuOrBack");
        if (_entryButtonMenuOrBack)
        {
            // Clearing the flag first keeps one press from firing twice.
            _entryButtonMenuOrBack = false;
            MoveMenuOrBack();
        }
    }

    public void MoveMenuOrBack()
    {
        // Back takes priority when both buttons are active, and nothing happens when neither is.
        if (_buttonBack.activeSelf)
        {
            OnClickButtonPrev();
        }
        else if (_buttonMenu.activeSelf)
        {
            OnClickButtonMenu();
        }
    }
}
