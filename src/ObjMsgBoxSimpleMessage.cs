/*
 * Shows short status messages, such as shop, ranking, invitation, code and ad results, picking the
 * text from a serialized array by enum value. Open shows a close button and, if asked, a second
 * button that leads to the shop. SetMessage changes the text of a box already on screen and can
 * format one argument into it. OpenLoadFileError shows a formatted error whose only button quits
 * the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjMsgBoxSimpleMessage : MonoBehaviour
{
    #region Param

    [SerializeField] private ObjMsgBoxBase _msgBoxBase = default(ObjMsgBoxBase);
    [SerializeField, Multiline] private string[] _msgTexts = default(string[]);

    private static ObjMsgBoxSimpleMessage _instance = null;
    private bool _active = false;

    /// <summary>
    /// Values are numbered from 0 in declaration order and used as indexes into _msgTexts.
    /// Inserting or reordering a value shifts the text shown for every later value.
    /// </summary>
    public enum EMessageIndex
    {
        Waiting,
        ShopFinish,                 // ショップ購入のお知らせ表示
        ShopError,                  // ショップエラー 未使用
        ShopAlready,                // 購入済みのメッセージ表示
        ShopRestore,                // ショップ復元成功のメッセージ表示
        ShopRestoreError,           // ショップ復元失敗のメッセージ表示 未使用
        ShopInitError,              // ショップの初期化に失敗
        RankingSignIn,
        RankingHelp,
        MovieAdSuccessContinue,
        MovieAdError,
        InviteError,
        InviteCancel,
        InviteNg,
        InviteOk,
        CodeChecking,
        CodeError,
        CodeOkEditMasterRate,
        CodeOkEditGetAllInPack,
        CodeOk,
        LoadFileError,
        PlayDisableCheckWordDataHistoryStage,
        PlayDisableRecordWordDataHistoryStage,
        DisableMovieAd,
        SuccessMovieAd,
        SuccessMovieAdAndPlayEnable,
        FailedMovieAd,
        NetworkDisable,
        TrialAlready,             // お試し期間購入のお知らせ表示
        AllInPackAlready,         // 全問選択問題購入のお知らせ表示
    }
    #endregion Param


    #region Property

    public static ObjMsgBoxSimpleMessage GetInstance()
    {
        if ( ! _instance) _instance = GameSystem.GetInstance().ObjMsgBoxSimpleMessage;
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
    /// isSubscriptionButton only decides whether button 1 shows; its shop action is bound every
    /// time. Button 2 is always hidden.
    /// </summary>
    public void Open(EMessageIndex msgIndex, bool isSubscriptionButton = false)
    {
        _active = true;
        ObjMsgBoxBase.SetText(_msgTexts[(int)msgIndex]);
        ObjMsgBoxBase.SetButtonActive(0, true);
        ObjMsgBoxBase.SetButtonActive(1, isSubscriptionButton);
        ObjMsgBoxBase.SetButtonActive(2, false);
        ObjMsgBoxBase.SetButtonAction(0, _buttonActionClose);
        ObjMsgBoxBase.SetButtonAction(1, _buttonShop);
        ObjMsgBoxBase.Open();
    }

    /// <summary>
    /// Only button 0 is affected; the text and the other buttons stay as they are.
    /// </summary>
    public void SetButtonActive(bool active)
    {
        ObjMsgBoxBase.SetButtonActive(0, active);
    }

    public void SetMessage(int msgIndex)
    {
        ObjMsgBoxBase.SetText(_msgTexts[msgIndex]);
    }

    /// <summary>
    /// The stored text is used as a format string with arg0 as {0}. A text that uses a higher index
    /// makes string.Format throw.
    /// </summary>
    public void SetMessage(int msgIndex, string arg0)
    {
        ObjMsgBoxBase.SetText(string.Format(_msgTexts[msgIndex], arg0));
    }

    /// <summary>
    /// The message fills {0} of the LoadFileError text. The only button quits the application
    /// instead of closing the box.
    /// </summary>
    public void OpenLoadFileError(string message)
    {
        _active = true;
        ObjMsgBoxBase.SetText(string.Format(_msgTexts[(int)EMessageIndex.LoadFileError], message));
        ObjMsgBoxBase.SetButtonActive(0, true);
        ObjMsgBoxBase.SetButtonActive(1, false);
        ObjMsgBoxBase.SetButtonActive(2, false);
        ObjMsgBoxBase.SetButtonAction(0, _buttonActionLoadFileErrorClose);
        ObjMsgBoxBase.Open();
    }

    #endregion Public

    #region Private

    private void _buttonActionClose()
    {
        Close();
    }

    private void _buttonShop()
    {
        Close();
        CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuShop.GetInstance());
    }

    public void _buttonActionCloseRankingSignIn()
    {
        Close();
    }


    private void _buttonActionLoadFileErrorClose()
    {
        Debug.Log("buttonActionLoadFileErrorClose");
        Application.Quit();
    }

    #endregion Private

    #endregion Method
}
