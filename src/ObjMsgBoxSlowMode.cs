/*
 * Lets the player pick a word speed, or points them to the shop when speed changes are not
 * allowed. Open asks the word-speed controller which case applies. If changes are allowed, it
 * shows the first text and the speed toggles; otherwise it shows the second text and a buy-ticket
 * button. Button actions are bound once in Start. OnClickToggleWordSpeed passes a toggle index
 * straight to the controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjMsgBoxSlowMode : MonoBehaviour
{
    #region Param

    [SerializeField] private ObjMsgBoxBase _msgBoxBase = default(ObjMsgBoxBase);
    [SerializeField, Multiline] private string[] _msgTexts = default(string[]);
    [SerializeField] private RectTransform _msgBoxOverlayPos = default(RectTransform);
    [SerializeField] private ObjToggleGroup _toggleGroup = default;
    [SerializeField] private GameObject _objMenuButtonMsgBoxBuyTicket = default;

    private static ObjMsgBoxSlowMode _instance = null;
    #endregion Param


    #region Property

    public static ObjMsgBoxSlowMode GetInstance()
    {
        if ( ! _instance) _instance = GameSystem.GetInstance().ObjMsgBoxSlowMode;
        return _instance;
    }

    public ObjMsgBoxBase ObjMsgBoxBase { get { return _msgBoxBase; } }
    #endregion Property

    #region Method
    #region Public

    public void Close()
    {
        _msgBoxBase.Close();
    }
    
    #endregion Public

    #region Private

    private void Start ()
    {
        ObjMsgBoxBase.SetButtonAction(0, _buttonActionClose);
        ObjMsgBoxBase.SetButtonAction(1, _buttonActionShop);
    }

    public void Open()
    {
        if (!CtrlWordSpeed.GetInstance().IsChangeWordSpeed())
        {
            ObjMsgBoxBase.SetText(_msgTexts[1]);
            _toggleGroup.gameObject.SetActive(false);
            _objMenuButtonMsgBoxBuyTicket.SetActive(true);
        }
        else
        {
            ObjMsgBoxBase.SetText(_msgTexts[0]);
            _toggleGroup.gameObject.SetActive(true);
            _objMenuButtonMsgBoxBuyTicket.SetActive(false);
        }
        ObjMsgBoxBase.Open();
    }

    public void OnClickToggleWordSpeed(int index)
    {
        CtrlWordSpeed.GetInstance().ChangeSpeed(index);
    }

    private void _buttonActionClose()
    {
        Close();
    }

    /// <summary>
    /// Closes this box and calls the modal controller's IsModalActiveToClose before switching from
    /// NewMenu to the shop menu.
    /// </summary>
    private void _buttonActionShop()
    {
        Close();
        CtrlModal.GetInstance().IsModalActiveToClose();
        CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuShop.GetInstance());
    }

    /// <summary>
    /// When this object is enabled with the toggle group showing, the toggle at the controller's
    /// current index is selected with a delay argument of 0.1. The check reads whichever toggle
    /// state the last Open left.
    /// </summary>
    void OnEnable()
    {
        if (_toggleGroup.gameObject.activeSelf == true)
        {
            _toggleGroup.FirstSelectToggle(CtrlWordSpeed.GetInstance().CurrentIndex(), 0.1f);
        }
    }
    #endregion Private

    #endregion Method
}
