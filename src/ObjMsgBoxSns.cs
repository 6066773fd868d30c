/*
 * Opens and closes an SNS message box. Opening also turns off the navigation overlay's touch block
 * once the box is shown.
 */
using UnityEngine;

public class ObjMsgBoxSns : MonoBehaviour
{
    #region Param

    [SerializeField] private ObjMsgBoxBase _msgBoxBase = default(ObjMsgBoxBase);

    private static ObjMsgBoxSns _instance = null;
    #endregion Param


    #region Property

    /// <summary>
    /// The instance is looked up from GameSystem only when the cached reference is missing or
    /// destroyed.
    /// </summary>
    public static ObjMsgBoxSns GetInstance()
    {
        if ( ! _instance) _instance = GameSystem.GetInstance().ObjMsgBoxSns;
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

    public void Open()
    {
        ObjMsgBoxBase.Open();
        ObjMenuNavigation.GetInstance().SetOverlayTouchBlock(false);
    }
    #endregion Public
    #endregion Method
}
