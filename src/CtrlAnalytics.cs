/*
 * Exposes analytics event hooks that are reached through the game system's instance. Every event
 * method here, and Init, has an empty body, so each call records nothing and returns at once.
 */
using UnityEngine;

/// <summary>
/// CtrlAnalytics 
/// </summary>
public class CtrlAnalytics : MonoBehaviour {

    /// <summary>
    /// Starts at 999999 and can only be changed through the write-only ChangePrevBgmId property.
    /// </summary>
    private int _changePrevBgmId = 999999;
    public int ChangePrevBgmId{set{_changePrevBgmId = value;}}


    /// <summary>
    /// Does not cache the result: each call goes through GameSystem.GetInstance(), unlike the
    /// controllers that store it in a static field.
    /// </summary>
    public static CtrlAnalytics GetInstance()
    {
        return GameSystem.GetInstance().CtrlAnalytics;

    }

    public void Init()
    {
    }

    public void EventTutorialBegin()
    {
    }

    // チュートリアルを実行
    public void EventTutorialComplete()
    {
    }

    //BGM変更
    public void EventChangeBgm(int bgmId)
    {
    }

    // ランキングを確認
    public void EventPlayRanking()
    {
    }

    // メニューからランキングを表示
    public void EventSelectViewRanking()
    {
    }

    // ストア画面へリンクでレビュー画面
    public void EventSelectViewReview(string fromScreen)
    {
    }

    // ガチャ画面を表示
    public void EventSelectViewShop()
    {
    }

    // インフォメーション画面を表示
    public void EventSelectViewInformation()
    {
    }

    // 設定画面を表示
    public void EventSelectViewSetting()
    {
    }

    // ユニット一覧を表示
    public void EventSelectViewUnits()
    {
    }

    // ステージクリア
    public void EventStageClear(int score)
    {
    }

    // ショートカットから各画面を表示
    public void EventMenuShortCut(string screen)
    {
    }

    // ステージクリアした回数イベント
    public void EventStageClearNum(int num)
    {
    }

    public void EventPurchaseItem(string itemName ,string productId,string price)
    {
    }

    public void EventNotificationMessageRecieved()
    {
    }

}
