/*
 * Shows a review instruction box whose single button closes it and opens a fixed store URL with
 * Application.OpenURL. Open shows the _imageGooglePlay object and hides the _imageIOS object on
 * every call, whatever the platform.
 */
using UnityEngine;

public class ObjMsgBoxReviewDescription : MonoBehaviour
{
    #region Param

    [SerializeField] private ObjMsgBoxBase _msgBoxBase = default(ObjMsgBoxBase);
    [SerializeField, Multiline] private string[] _msgTexts = default(string[]);
    [SerializeField] private GameObject _imageGooglePlay = default;
    [SerializeField] private GameObject _imageIOS = default;

    private bool _active = false;
    private static ObjMsgBoxReviewDescription _instance = null;
    #endregion Param


    #region Property

    public static ObjMsgBoxReviewDescription GetInstance()
    {
        if (!_instance) _instance = GameSystem.GetInstance().ObjMsgBoxReviewDescription;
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
        _imageGooglePlay.SetActive(true);
        _imageIOS.SetActive(false);

        _active = true;
        ObjMsgBoxBase.SetButtonActive(0, true);
        ObjMsgBoxBase.SetButtonAction(0, _buttonActionClose);
        ObjMsgBoxBase.Open();
    }
    #endregion Public

    #region Private

    /// <summary>
    /// The box is closed before the URL is logged and opened, so it is already hidden when
    /// Application.OpenURL hands the link to the system.
    /// </summary>
    private void _buttonActionClose()
    {
        Close();

        Debug.LogError("################" + "https://play.google.com/store/apps/details?id=com.example.wordapp");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.wordapp");
    }

    #endregion Private

    #endregion Method
}
