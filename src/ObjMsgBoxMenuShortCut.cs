/*
 * Offers shortcut buttons that jump from a message box to other menus. This class binds no button
 * actions itself; the public ButtonOn methods are the entry points. Each handler closes the box,
 * then asks the menu controller to switch from its NewMenu to the target menu.
 */
using UnityEngine;

public class ObjMsgBoxMenuShortCut : MonoBehaviour
{
    #region Param

    [SerializeField] private ObjMsgBoxBase _msgBoxBase = default(ObjMsgBoxBase);

    private static ObjMsgBoxMenuShortCut _instance = null;
    #endregion Param


    #region Property

    public static ObjMsgBoxMenuShortCut GetInstance()
    {
        if ( ! _instance) _instance = GameSystem.GetInstance().ObjMsgBoxMenuShortCut;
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
        // Delay is reset to zero on every open, overriding any value left on the base component.
        ObjMsgBoxBase.Delay = 0.0f;
        ObjMsgBoxBase.Open();
    }

    public void ButtonOnClose()
    {
        Close();
    }

    public void ButtonOnTitle()
    {
        Close();
        CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuTitle.GetInstance());
    }

    public void ButtonOnMode()
    {
        Close();
        CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuSelectMode.GetInstance());
    }

    public void ButtonOnCategory()
    {
        Close();
        CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuCategory.GetInstance());
    }

    /// <summary>
    /// Brush-up and ranking stages go back to the category menu instead of practice.
    /// ButtonOnCategory calls Close again, so on that path the box is closed twice.
    /// </summary>
    public void ButtonOnStage()
    {
        Close();
        
        if (CtrlQuestion.GetInstance().IsBrushUpStage() ||
            CtrlQuestion.GetInstance().IsRankingStage())
        {
            ButtonOnCategory();
            return;
        }
        
        CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuPractice.GetInstance());
    }

    /// <summary>
    /// Clears the category label and sets the current category id to 900000 before switching to the
    /// brush-up menu.
    /// </summary>
    public void ButtonOnBrushUp()
    {
        Close();
        CtrlGameUi.GetInstance().SetCategoryLabel(string.Empty);
        CtrlQuestion.GetInstance().CurrentCategoryId = 900000;
        CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuBrushUp.GetInstance());
    }

    public void ButtonOnRanking()
    {
        Close();
        CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuRanking.GetInstance());
    }
    #endregion Public
    #endregion Method
}
