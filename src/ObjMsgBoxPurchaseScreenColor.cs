/*
 * Shows a screen-colour purchase prompt and restores the visual settings when it closes. Start
 * binds button 0 to close and button 1 to the shop once, so Open only sets isOpen and shows the
 * box. Close resets the purchase toggle in the visual-settings modal and applies colour 0.
 */
using UnityEngine;

public class ObjMsgBoxPurchaseScreenColor : MonoBehaviour
{
    #region Param

    [SerializeField] private ObjMsgBoxBase _msgBoxBase = default(ObjMsgBoxBase);
    [SerializeField] private RectTransform _msgBoxOverlayPos = default(RectTransform);

    private static ObjMsgBoxPurchaseScreenColor _instance = null;

    public bool isOpen = false;

    #endregion Param

    #region Property

    public static ObjMsgBoxPurchaseScreenColor GetInstance()
    {
        if (!_instance) _instance = GameSystem.GetInstance().ObjMsgBoxPurchaseScreenColor;
        return _instance;
    }

    public ObjMsgBoxBase ObjMsgBoxBase { get { return _msgBoxBase; } }

    #endregion Property

    #region Method
    #region Public

    public void Close()
    {
        _msgBoxBase.Close();
        isOpen = false;
        ObjModalSettingVisual.GetInstance().ForceResetTogglePurchaseScreenColor();
        ObjModalSettingVisual.GetInstance().OnClickButtonScreenColor(0);
    }

    #endregion Public

    #region Private

    private void Start()
    {
        ObjMsgBoxBase.SetButtonAction(0, _buttonActionClose);
        ObjMsgBoxBase.SetButtonAction(1, _buttonActionShop);
    }

    public void Open()
    {
        isOpen = true;
        ObjMsgBoxBase.Open();
    }

    private void _buttonActionClose()
    {
        Close();
    }

    /// <summary>
    /// Close already resets the toggle and applies colour 0. Both steps are repeated here, then the
    /// modal controller is called before the menu switches to the shop.
    /// </summary>
    private void _buttonActionShop()
    {
        Close();
        ObjModalSettingVisual.GetInstance().ForceResetTogglePurchaseScreenColor();
        ObjModalSettingVisual.GetInstance().OnClickButtonScreenColor(0);
        CtrlModal.GetInstance().IsModalActiveToClose();
        var menu = ObjMenuShop.GetInstance();
        CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, menu);
    }
    #endregion Private
    #endregion Method
}
