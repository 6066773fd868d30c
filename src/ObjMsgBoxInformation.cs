/*
 * Shows one entry from the information menu in a message box, with buttons chosen by the entry's
 * type. Open builds rich text from the title and body, hides every button, then turns on and binds
 * the buttons that type needs. Some types also change the background music or preview a screen
 * colour. Close reloads the information menu before hiding the box, so every button that goes
 * through Close refreshes that menu. The review, contact, shop, SNS and visual-setting handlers
 * close this box first and then open the next screen.
 */
using UnityEngine;

public class ObjMsgBoxInformation : MonoBehaviour
{
    #region Param

    [SerializeField] private ObjMsgBoxBase _msgBoxBase = default(ObjMsgBoxBase);

    private static ObjMsgBoxInformation              _instance;
    private        System.Text.StringBuilder         _builder;
    /// <summary>
    /// Holds the colour read from save data before a preview is applied, so the screen-colour
    /// button can restore it. It stays -1 until an entry of type ButtonSnsAndScreenColor has been
    /// opened.
    /// </summary>
    private        int                               _savedScreenColor = -1;
    #endregion Param


    #region Property
    public static ObjMsgBoxInformation GetInstance()
    {
        if ( ! _instance) _instance = GameSystem.GetInstance().ObjMsgBoxInformation;
        return _instance;
    }

    public ObjMsgBoxBase ObjMsgBoxBase { get { return _msgBoxBase; } }
    #endregion Property

    #region Method
    #region Public
    public void Close()
    {
        ObjMenuInformation.GetInstance().Reload();
        _msgBoxBase.Close();
    }

    public void Open(ObjMenuInformation.DataInformationCell data)
    {
        // A new builder is made on each call, so text from an earlier entry never carries over.
        // For example, title "A" and body "B" give "A" inside the colour tags, two line breaks,
        // then "B".
        _builder = new System.Text.StringBuilder();
        _builder.Append("<color=#ff8c00>");
        _builder.Append(data._title);
        _builder.Append("</color>");
        _builder.AppendLine();
        _builder.AppendLine();
        _builder.Append(data._main);

        ObjMsgBoxBase.SetText(_builder.ToString());

        // Every button the base reports is hidden first, so each case only turns on the buttons it
        // uses. A type that reaches default opens with no buttons at all.
        for (int i = 0; i < ObjMsgBoxBase.GetBunntonNum(); i++)
        {
            ObjMsgBoxBase.SetButtonActive(i, false);
        }
        Debug.Log("$$$$$$$$$$DataInformationCell$$$$$$$$$ :"+data._type);
        switch (data._type)
        {
            // Every case below binds button 0 to Close, so the plain dismiss button also reloads
            // the information menu.
            case ObjMenuInformation.EInformationType.ButtonOnlyOk:
                ObjMsgBoxBase.SetButtonActive(0,true);
                ObjMsgBoxBase.SetButtonAction(0, Close);
                break;
            case ObjMenuInformation.EInformationType.ButtonNormal:
                ObjMsgBoxBase.SetButtonActive(0, true);
                ObjMsgBoxBase.SetButtonActive(1, true);
                ObjMsgBoxBase.SetButtonActive(2, true);
                ObjMsgBoxBase.SetButtonAction(0, Close);
                ObjMsgBoxBase.SetButtonAction(1, _buttonActionReview);
                ObjMsgBoxBase.SetButtonAction(2, _buttonActionContact);
                break;
            // Uses the same buttons as ButtonNormal, and also saves and plays data._option as the
            // background music id.
            case ObjMenuInformation.EInformationType.ButtonNormalAndNewBgm:
                ObjMsgBoxBase.SetButtonActive(0, true);
                ObjMsgBoxBase.SetButtonActive(1, true);
                ObjMsgBoxBase.SetButtonActive(2, true);
                ObjMsgBoxBase.SetButtonAction(0, Close);
                ObjMsgBoxBase.SetButtonAction(1, _buttonActionReview);
                ObjMsgBoxBase.SetButtonAction(2, _buttonActionContact);
                _playBgm(data._option);
                break;
            case ObjMenuInformation.EInformationType.ButtonShop:
                ObjMsgBoxBase.SetButtonActive(0, true);
                ObjMsgBoxBase.SetButtonActive(3, true);
                ObjMsgBoxBase.SetButtonAction(0, Close);
                ObjMsgBoxBase.SetButtonAction(3, _buttonActionShop);
                break;
            case ObjMenuInformation.EInformationType.ButtonReviewAndSns:
                ObjMsgBoxBase.SetButtonActive(0, true);
                ObjMsgBoxBase.SetButtonActive(1, true);
                ObjMsgBoxBase.SetButtonActive(4, true);
                ObjMsgBoxBase.SetButtonAction(0, Close);
                ObjMsgBoxBase.SetButtonAction(1, _buttonActionReview);
                ObjMsgBoxBase.SetButtonAction(4, _buttonActionSns);
                break;
            case ObjMenuInformation.EInformationType.ButtonSnsAndSettingVisual:
                ObjMsgBoxBase.SetButtonActive(0, true);
                ObjMsgBoxBase.SetButtonActive(4, true);
                ObjMsgBoxBase.SetButtonActive(5, true);
                ObjMsgBoxBase.SetButtonAction(0, Close);
                ObjMsgBoxBase.SetButtonAction(4, _buttonActionSns);
                ObjMsgBoxBase.SetButtonAction(5, _buttonActionSettingVisual);
                break;
            // Here the music plays first, then the current saved screen colour is kept in
            // _savedScreenColor before data._option2 is shown as a preview; the order
            // matters, because reading the saved colour after the preview call could pick up the
            // previewed value instead.
            case ObjMenuInformation.EInformationType.ButtonSnsAndScreenColor:
                _playBgm(data._option);
                _savedScreenColor = CtrlSaveData.GetInstance().LoadScreenColor();
                ObjModalSettingVisual.GetInstance().OnClickButtonScreenColor(data._option2);
                ObjMsgBoxBase.SetButtonActive(0, true);
                ObjMsgBoxBase.SetButtonActive(4, true);
                ObjMsgBoxBase.SetButtonActive(6, true);
                ObjMsgBoxBase.SetButtonAction(0, Close);
                ObjMsgBoxBase.SetButtonAction(4, _buttonActionSns);
                ObjMsgBoxBase.SetButtonAction(6, _buttonActionScreenColor);
                break;
            case ObjMenuInformation.EInformationType.ButtonReviewAndSettingVisual:
                ObjMsgBoxBase.SetButtonActive(0, true);
                ObjMsgBoxBase.SetButtonActive(1, true);
                ObjMsgBoxBase.SetButtonActive(5, true);
                ObjMsgBoxBase.SetButtonAction(0, Close);
                ObjMsgBoxBase.SetButtonAction(1, _buttonActionReview);
                ObjMsgBoxBase.SetButtonAction(5, _buttonActionSettingVisual);
                break;
            default:
                break;
        }

        ObjMsgBoxBase.Open();
    }
    #endregion Public

    #region Private
    /// <summary>
    /// The id is written to save data before the sound controller plays it, so the saved id matches
    /// the music that is playing.
    /// </summary>
    private void _playBgm(int bgmId)
    {
        CtrlSaveData.GetInstance().SaveBgmId(bgmId);
        CtrlSound.GetInstance().BgmId = bgmId;
        CtrlSound.GetInstance().PlayBGM();
    }

    /// <summary>
    /// This box is closed and the review request time is fixed before the review description box
    /// opens.
    /// </summary>
    private void _buttonActionReview()
    {
        Close();
        CtrlReview.GetInstance().FixReviewRequestDateTime();
        ObjMsgBoxReviewDescription.GetInstance().Open();
    }

    private void _buttonActionContact()
    {
        Close();
        ObjMenuSetting.GetInstance().OnClickButtonContact();
    }

    /// <summary>
    /// The box closes first so the information menu reloads, then the menu controller switches from
    /// its NewMenu to the shop menu.
    /// </summary>
    private void _buttonActionShop()
    {
        Close();
        CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuShop.GetInstance());
    }

    private void _buttonActionSns()
    {
        Close();
        ObjMsgBoxSns.GetInstance().Open();
    }

    private void _buttonActionSettingVisual()
    {
        Close();
        ObjModalSettingVisual.GetInstance().Open();
    }

    /// <summary>
    /// Reapplies the colour captured before the preview. This button does not close the box. If no
    /// ScreenColor entry has been opened, the value passed is -1.
    /// </summary>
    private void _buttonActionScreenColor()
    {
        ObjModalSettingVisual.GetInstance().OnClickButtonScreenColor(_savedScreenColor);
    }

    #endregion Private

    #endregion Method
}
