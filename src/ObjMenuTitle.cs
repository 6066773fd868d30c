//----------------------------------------------------------------------
// ObjMenuTitle.cs
//----------------------------------------------------------------------

using UnityEngine;

/// <summary>
/// ObjMenuTitleクラス.
/// </summary>
public class ObjMenuTitle : ObjMenuBase
{
    // インスタンス.
    private static ObjMenuTitle _instance = null;
    // ログイン済みフラグ.
    private static bool IsLogin = false;


    /// <summary>
    /// Hidden by Open until the tutorial is cleared. ForceEnableSubMenu can turn it on earlier.
    /// </summary>
    [SerializeField]
    private GameObject _subButtonsRoot;

    /// <summary>
    /// Hidden on every OnEnable, and shown again only when that method's condition holds.
    /// </summary>
    [SerializeField]
    private GameObject _buttonReview;

    /// <summary>
    /// インスタンスのゲッター.
    /// </summary>
    public static ObjMenuTitle GetInstance()
    {
        // Resolved lazily from GameSystem on first call and cached in the static field afterwards.
        if (_instance == null)
        {
            _instance = GameSystem.GetInstance().ObjMenuTitle;
        }

        return _instance;
    }

    /// <summary>
    /// 初期化する.
    /// </summary>
    private void Awake()
    {
        // 月のオブジェクトの表示制御.
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel() == true)
        {
            // The moon is hidden at the simple visual level and shown otherwise. This runs once,
            // in Awake.
            ObjMoon.GetInstance().SetDisplay(false);
        }
        else
        {
            ObjMoon.GetInstance().SetDisplay(true);
        }
        // 広告解除を購入していなければ、広告を出す.
        if (CtrlSaveData.GetInstance().LoadPurchaseAdDisable() == false)
        {
            // Ads are requested only when ad removal has not been bought. Because this is in
            // Awake, it happens once per object, not on every Open.
            CtrlTTS.GetInstance().Android_OnShowAD(string.Empty);
        }
    }
    /// <summary>
    /// メニューを開く.
    /// </summary>
    public override void Open()
    {
        // Before the tutorial is cleared, the sub-buttons stay hidden and no update check runs.
        // After that, the sub-buttons are shown and the update check starts if its instance
        // exists.
        if (CtrlSaveData.GetInstance().LoadClearTutorial()==false)
        {
            _subButtonsRoot.SetActive(false);
        }
        else
        {
            if (_subButtonsRoot.activeSelf == false)
            {
                _subButtonsRoot.SetActive(true);
            }
            checkUpdateScript checkUpdate = checkUpdateScript.GetInstance();
            if (checkUpdate != null)
            {
                // IsDisplayEnable is set before CheckStart is called.
                checkUpdateScript.GetInstance().IsDisplayEnable = true;
                checkUpdateScript.GetInstance().CheckStart();
            }
        }

        // 親処理
        base.Open();
        // IsLogin is static, so it lasts across title menu openings. On the SDK route it stays
        // false until UpDataLoginState sets it, so Open calls Android_Login again each time until
        // then. Without the SDK it becomes true at once and TestChakBuyItemState runs a single
        // time.
        if (IsLogin == false)
        {
            if (CtrlTTS.GetInstance().GetiSSDK == true)
            {
                CtrlTTS.GetInstance().Android_Login();
            }
            else
            {
                IsLogin = true;
                CtrlTTS.GetInstance().TestChakBuyItemState();
            }
        }
    }

    /// <summary>
    /// メニューを閉じる.
    /// </summary>
    public override void Close()
    {
        // 親処理
        base.Close();
    }
    /// <summary>
    /// 更新登入的状态
    /// </summary>
    public  void UpDataLoginState( bool value)
    {
        // Sets the static login flag read by Open and OnClickButtonPractice.
        IsLogin = value;
    }

    /// <summary>
    /// プレイボタンが押された.
    /// </summary>
    public void OnClickButtonPractice()
    {
        // SDK users who are not logged in get a login prompt and the button does nothing else.
        // Non-SDK users are marked as logged in and continue.
        if (IsLogin == false)
        {
            if (CtrlTTS.GetInstance().GetiSSDK == true)
            {
                CtrlTTS.GetInstance().Android_Login();
                return;
            }
            IsLogin = true;
        }
        // Until the tutorial is cleared, the practice button starts the tutorial instead of the
        // mode selection menu.
        if (CtrlSaveData.GetInstance().LoadClearTutorial() == false)
        {
            CtrlTutorial.GetInstance().StartTutorial(this);
        }
        else
        {
            CtrlMenu.GetInstance().ChangeMenu(this, ObjMenuSelectMode.GetInstance(), false);
        }
    }

    /// <summary>
    /// ランキングボタンが押された.
    /// </summary>
    public void OnClickButtonRanking()
    {
        ObjMenuBase menu = ObjMenuRanking.GetInstance();
        // The change starts from CtrlMenu's NewMenu rather than this menu, as in the other submenu
        // buttons.
        CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, menu, false);
    }

    /// <summary>
    /// 設定ボタンが押された.
    /// </summary>
    public void OnClickButtonSetting()
    {
        CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuSetting.GetInstance(), false);
    }

    /// <summary>
    /// ショップボタンが押された.
    /// </summary>
    public void OnClickButtonShop()
    {
        CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuShop.GetInstance(), false);
    }
    public void OnClickButtonYinSi()
    {
        // Opens a fixed external page in the system browser.
        Application.OpenURL("http://www.game-publisher.example/yxys2019123.html");
    }
    /// <summary>
    /// 単語リストボタンが押された.
    /// </summary>
    public void OnClickButtonMyViewUnits()
    {
        CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuViewUnits.GetInstance(), false);
    }

    /// <summary>
    /// インフボタンが押された.
    /// </summary>
    public void OnClickButtonInformation()
    {
        CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuInformation.GetInstance(), false);
    }

    /// <summary>
    /// レビューボタンが押された.
    /// </summary>
    public void OnClickButtonReview()
    {
        // Opens the review message box over the title instead of changing menus.
        ObjMsgBoxReview.GetInstance().Open();
    }

    public void OnClickButtonOtherApp()
    {
        // Opens a fixed external store page in the system browser.
        Application.OpenURL("https://www.taptap.com/app/175475");
    }

    /// <summary>
    /// サブメニュー表示を強制的に有効にする.
    /// </summary>
    public void ForceEnableSubMenu()
    {
        // Does nothing when the sub-button root is not assigned.
        if (_subButtonsRoot!=null)
        {
            _subButtonsRoot.SetActive(true);
        }
    }

    #region プライベートメソッド

    /// <summary>
    /// 有効.
    /// </summary>
    protected override void OnEnable()
    {
        // 親処理
        base.OnEnable();
        // メニュースタックをクリアする.
        CtrlMenu.GetInstance().ResetMenuStack(null);
        // レビューボタンの表示制御.
        _buttonReview.SetActive(false);

        // The review button needs at least one cleared exam stage and a pending review request
        // from CtrlReview.
        if (0  < CtrlQuestion.GetInstance().GetAlreadyClearExamStageNum() && CtrlReview.GetInstance().IsReviewRequest())
        {
            _buttonReview.SetActive(true);
        }

        //コルーチン.
        ObjMoon.GetInstance().StartTitleAnimation();
        // ボタン展開時アニメーション.
        StartAnimButtons();
    }

    /// <summary>
    /// 無効.
    /// </summary>
    private void OnDisable()
    {
    }

    #endregion // プライベートメソッド
}
