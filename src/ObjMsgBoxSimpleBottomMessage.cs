/*
 * Shows one of a few fixed messages, chosen by enum value, in a message box with a single close
 * button. Active stays true from Open until Close.
 */
using UnityEngine;

public class ObjMsgBoxSimpleBottomMessage : MonoBehaviour
{
    #region Param

    [SerializeField] private ObjMsgBoxBase _msgBoxBase = default(ObjMsgBoxBase);
    [SerializeField, Multiline] private string[] _msgTexts = default(string[]);

    private        bool _active = false;
    private static ObjMsgBoxSimpleBottomMessage _instance = null;
    /// <summary>
    /// Each value is used directly as an index into _msgTexts. The serialized array needs at least
    /// three entries, in this order.
    /// </summary>
    public enum EMessageIndex
    {
        WritingModeInfo = 0,
        WritingModeLockInfo = 1,
        CategoryInfo = 2,
    }
    #endregion Param


    #region Property

    public static ObjMsgBoxSimpleBottomMessage GetInstance()
    {
        if ( ! _instance) _instance = GameSystem.GetInstance().ObjMsgBoxSimpleBottomMessage;
        return _instance;
    }

    public ObjMsgBoxBase ObjMsgBoxBase { get { return _msgBoxBase; } }
    public bool Active { get { return _active; } }
    #endregion Property

    #region Method
    #region Public

    public void Close()
    {
        _active = false;
        _msgBoxBase.Close();
    }

    /// <summary>
    /// Buttons 1 and 2 are hidden on every call, so only button 0 shows, whatever an earlier caller
    /// left on.
    /// </summary>
    public void Open(EMessageIndex msgIndex)
    {
        _active = true;
        ObjMsgBoxBase.SetText(_msgTexts[(int)msgIndex]);
        ObjMsgBoxBase.SetButtonActive(0, true);
        ObjMsgBoxBase.SetButtonActive(1, false);
        ObjMsgBoxBase.SetButtonActive(2, false);
        ObjMsgBoxBase.SetButtonAction(0, _buttonActionClose);
        ObjMsgBoxBase.Open();
    }
    #endregion Public

    #region Private

    private void _buttonActionClose()
    {
        Close();
    }

    #endregion Private

    #endregion Method
}
