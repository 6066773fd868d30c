/*
 * Asks the player for a review through a message box with review, contact and close buttons, and
 * reports the choice to the review controller. The review and contact buttons fix the request time
 * before moving on; the close button updates it instead. Active follows Open and Close.
 */
using UnityEngine;

public class ObjMsgBoxReview : MonoBehaviour
{
    #region Param

    [SerializeField] private ObjMsgBoxBase _msgBoxBase = default(ObjMsgBoxBase);

    private bool _active = false;
    private static ObjMsgBoxReview _instance = null;
    #endregion Param


    #region Property

    public static ObjMsgBoxReview GetInstance()
    {
        if ( ! _instance) _instance = GameSystem.GetInstance().ObjMsgBoxReview;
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

    public void Open()
    {
        _active = true;
        ObjMsgBoxBase.SetButtonAction(0, _buttonActionReview);
        ObjMsgBoxBase.SetButtonAction(1, _buttonActionContact);
        ObjMsgBoxBase.SetButtonAction(2, _buttonActionClose);
        ObjMsgBoxBase.Open();
    }

    #endregion Public

    #region Private

    private void _buttonActionReview()
    {
        Close();
        CtrlReview.GetInstance().FixReviewRequestDateTime();
        ObjMsgBoxReviewDescription.GetInstance().Open();
    }

    private void _buttonActionContact()
    {
        Close();
        CtrlReview.GetInstance().FixReviewRequestDateTime();
        ObjMenuSetting.GetInstance().OnClickButtonContact();
    }

    /// <summary>
    /// Unlike the other two handlers, this one updates the time instead of fixing it, and does so
    /// before the box closes.
    /// </summary>
    private void _buttonActionClose()
    {
        CtrlReview.GetInstance().UpdateReviewRequestDateTime();
        Close();
    }

    #endregion Private

    #endregion Method
}
