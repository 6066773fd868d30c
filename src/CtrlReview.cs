/*
 * Decides when to ask the player for a store review from a date kept by CtrlSaveData.
 * IsReviewRequest answers true once that date is no later than now. The two update methods each
 * pass an hour count to CtrlSaveData: the serialized interval or a much larger fixed one.
 */
using System;
using UnityEngine;

/// <summary>
/// レビューリクエスト管理クラス
/// https://forum.unity3d.com/threads/for-all-who-are-looking-for-mobile-inapp-rate-this-app-window-and-other-for-android-ios-app-store-google-play-etc.407867/
/// </summary>
public class CtrlReview : MonoBehaviour
{
    //========================================================================
    // Serialize
    //========================================================================
    [SerializeField]
    [Header("レビュー要求 再表示期間間隔(この時間よりも大きかったらレビューを表示してもよい N時間)")]
    private int _reviewRequestDateTimeHour = 24 * 10;

    private static CtrlReview _instance = null;

    //========================================================================
    // Property
    //========================================================================

    public static CtrlReview GetInstance()
    {
        // The instance is fetched from GameSystem and cached on first use.
        if(!_instance)
        {
            _instance = GameSystem.GetInstance().CtrlReview;
        }
        return _instance;
    }

    //========================================================================
    // Function
    //========================================================================

    /// <summary>
    /// ゲーム終了時のレビューリクエスト判定を行う
    /// </summary>
    public bool IsReviewRequest()
    {
        DateTime review_request_date = CtrlSaveData.GetInstance().LoadReviewRequestDateTime();
        DateTime now_date = DateTime.Now;

        // 規定時間大きかったらレビュー表示
        // 怪しいことをするとリジェクト＆アカウントに×印が付くことがあるため要求時にフラグ建てるとか絶対にダメ。
        if(review_request_date <= now_date)
        {
            Debug.Log("###### IsReviewRequest() true");
            return true;
        }
        Debug.Log("###### IsReviewRequest() false");
        return false;
    }


    public void UpdateReviewRequestDateTime()
    {
        // Passes the serialized interval, 24 * 10 = 240 hours by default.
        CtrlSaveData.GetInstance().SaveReviewRequestDateTime(_reviewRequestDateTimeHour);
    }

    public void FixReviewRequestDateTime()
    {
        // Passes 24*365*10 = 87600 hours, about ten years, in place of the serialized interval.
        CtrlSaveData.GetInstance().SaveReviewRequestDateTime(24*365*10);
    }
}
