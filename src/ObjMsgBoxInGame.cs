/*
 * Shows a one-off prompt for the first play of an exam stage and stores the player's answer in
 * save data. OpenExamStageFirstPlay sets the text, shows buttons 0 and 2, hides button 1 and binds
 * each visible button to a handler. Either handler writes a flag through CtrlSaveData and then
 * calls Close. Active is true from Open until Close.
 */
using UnityEngine;

public class ObjMsgBoxInGame : MonoBehaviour
{
    #region Param

    [SerializeField] private ObjMsgBoxBase _msgBoxBase = default(ObjMsgBoxBase);
    [SerializeField, Multiline] private string _msgTextExamStageFirstPlay = default(string);
    [SerializeField] private RectTransform _msgBoxOverlayPos = default(RectTransform);

    private        bool _active = false;
    private static ObjMsgBoxInGame _instance = null;
    #endregion Param


    #region Property

    /// <summary>
    /// The instance is resolved from GameSystem only when the cached reference is missing. Unity's
    /// bool test also treats a destroyed object as missing, so the lookup runs again after
    /// destruction.
    /// </summary>
    public static ObjMsgBoxInGame GetInstance()
    {
        if ( ! _instance) _instance = GameSystem.GetInstance().ObjMsgBoxInGame;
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

    public void OpenExamStageFirstPlay()
    {
        _active = true;
        ObjMsgBoxBase.SetText(_msgTextExamStageFirstPlay);
        ObjMsgBoxBase.SetButtonActive(0, true);
        ObjMsgBoxBase.SetButtonActive(1, false);
        ObjMsgBoxBase.SetButtonActive(2, true);
        ObjMsgBoxBase.SetButtonText(0, "确定");
        ObjMsgBoxBase.SetButtonText(2, "返回");
        ObjMsgBoxBase.SetButtonAction(0, _buttonAction0ExamStageFirstPlay);
        ObjMsgBoxBase.SetButtonAction(2, _buttonAction2ExamStageFirstPlay);
        
        ObjMsgBoxBase.Open();
    }

    #endregion Public

    #region Private

    /// <summary>
    /// Button 0 saves true and button 2 saves false. Both close the box after saving.
    /// </summary>
    private void _buttonAction0ExamStageFirstPlay()
    {
        var save = CtrlSaveData.GetInstance();
        save.SaveViewMsgBoxExamStageFirstPlay(true);
        Close();
    }

    private void _buttonAction2ExamStageFirstPlay()
    {
        var save = CtrlSaveData.GetInstance();
        save.SaveViewMsgBoxExamStageFirstPlay(false);
        Close();
    }

    #endregion Private
    #endregion Method
}
