/*
 * Shows a tutorial message chosen by index from a serialized string array, with a single button
 * that closes the box.
 */
using UnityEngine;

public class ObjMsgBoxInTutorial : MonoBehaviour
{
    #region Param

    [SerializeField]               private        ObjMsgBoxBase _msgBoxBase  = default(ObjMsgBoxBase);
    [SerializeField, Multiline]         private        string[]      _messages    = default(string[]);
    [SerializeField]               private        RectTransform _msgBoxOverlayPos = default(RectTransform);

    private static ObjMsgBoxInTutorial _instance = null;
    #endregion Param


    #region Property

    public static ObjMsgBoxInTutorial GetInstance()
    {
        if ( ! _instance) _instance = GameSystem.GetInstance().ObjMsgBoxInTutorial;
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

    /// <summary>
    /// The GameObject is activated first so the box can open even if it was left disabled. The
    /// index must lie within _messages, or the array access throws. Buttons 1 and 2 are hidden, and
    /// button 0 closes the box.
    /// </summary>
    public void Open(int index)
    {
        gameObject.SetActive(true);
        ObjMsgBoxBase.SetText(_messages[index]);
        ObjMsgBoxBase.SetButtonActive(0, true);
        ObjMsgBoxBase.SetButtonActive(1, false);
        ObjMsgBoxBase.SetButtonActive(2, false);
        ObjMsgBoxBase.SetButtonAction(0, _buttonAction);
        ObjMsgBoxBase.Open();
    }

    #endregion Public

    #region Private

    private void _buttonAction()
    {
        Close();
    }

    #endregion Private

    #endregion Method
}
