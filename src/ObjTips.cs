/*
 * Shows one tip panel at a time and moves through the ETips order on successive openings. Open
 * reads the saved index and wraps it to the panel array. It then skips tips that do not apply,
 * such as the donation tip after purchase or mode-specific tips in other modes, and activates that
 * panel. Close saves the shown index plus one, so the next Open continues from the following tip.
 */
using UnityEngine;

public class ObjTips : MonoBehaviour
{
    /// <summary>
    /// ティップスの種類
    /// </summary>
    public enum ETips
    {
        /// <summary>
        /// 前のがめんボタン
        /// </summary>
        Tips0_PrevButton = 0,
        /// <summary>
        /// 貝貨の集め方
        /// </summary>
        Tips1_MoonTime,
        /// <summary>
        /// サウンド設定
        /// </summary>
        Tips2_SettingSound,
        /// <summary>
        /// 表示設定
        /// </summary>
        Tips3_SettingVisual,
        /// <summary>
        /// ドネーション
        /// </summary>
        Tips4_Donation,

        /// <summary>
        /// モードがんどく
        /// </summary>
        Tips5_Reading00,

        /// <summary>
        /// モードかきとり
        /// </summary>
        Tips6_Writing00,
        /// <summary>
        /// モードかきとり
        /// </summary>
        Tips7_Writing01,
        /// <summary>
        /// モードかきとり
        /// </summary>
        Tips8_Writing02,
        /// <summary>
        /// 最大
        /// </summary>
        Tips_Max
    }

    [SerializeField]
    [Header("各Tipsのルート配列")]
    private GameObject[] _tipsObjects = null;


    private GameObject _activeTipsObject = null;
    /// <summary>
    /// Remembered by Open so that Close saves progress relative to the tip actually shown, not the
    /// raw saved value.
    /// </summary>
    private ETips _tipsIndex = ETips.Tips0_PrevButton;

    /// <summary>
    /// 表示
    /// </summary>
    public void Open()
    {
        _tipsIndex = _getDisplayTipsIndex();
        _tipsIndex = _checkDisplayTipsIndex(_tipsIndex);
        // The array is indexed by the enum value, so its element order must match ETips.
        _activeTipsObject = _tipsObjects[(int)_tipsIndex];
        this.gameObject.SetActive(true);
        _activeTipsObject.SetActive(true);
    }

    /// <summary>
    /// 非表示
    /// </summary>
    public void Close()
    {
        // Showing Tips3 saves 4. After the last panel the saved value equals the array length,
        // which _checkMaxIndex wraps back to Tips0 on the next Open.
        CtrlSaveData.GetInstance().SaveTipsIndex((int)_tipsIndex + 1);

        if (_activeTipsObject)
        {
            _activeTipsObject.SetActive(false);
            _activeTipsObject = null;
        }

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 表示すべきインデックス
    /// </summary>
    /// <returns></returns>
    private ETips _getDisplayTipsIndex()
    {
        return _checkMaxIndex((ETips)CtrlSaveData.GetInstance().LoadTipsIndex());
    }

    /// <summary>
    /// 最終凋査
    /// </summary>
    /// <param name="tipsIndex"></param>
    /// <returns></returns>
    private ETips _checkDisplayTipsIndex(ETips tipsIndex)
    {
        // ドネーション購入済みの場合は飛ばす
        if (ETips.Tips4_Donation == tipsIndex && CtrlSaveData.GetInstance().LoadPurchaseAdDisable())
        {
            // The checks run once each, in enum order, so skipping only moves forward. For
            // example, in Writing mode a purchased donation goes 4→5, and the non-Reading check
            // then goes 5→6, where it stops.
            ++tipsIndex;
        }

        GameSystem.EMode gameMode = GameSystem.GetInstance().Mode;
        if (ETips.Tips5_Reading00 == tipsIndex && GameSystem.EMode.Reading != gameMode)
        {
            ++tipsIndex;
        }
        if (ETips.Tips6_Writing00 == tipsIndex && GameSystem.EMode.Writing != gameMode)
        {
            ++tipsIndex;
        }
        if (ETips.Tips7_Writing01 == tipsIndex && GameSystem.EMode.Writing != gameMode)
        {
            ++tipsIndex;
        }
        if (ETips.Tips8_Writing02 == tipsIndex && GameSystem.EMode.Writing != gameMode)
        {
            ++tipsIndex;
        }

        // Skips can run past the last panel; for example, Reading mode starting at Tips6 reaches
        // Tips_Max. This final wrap turns that into Tips0.
        return _checkMaxIndex(tipsIndex);
    }

    /// <summary>
    /// 最大数を超えないように調査
    /// </summary>
    /// <param name="tipsIndex"></param>
    /// <returns></returns>
    private ETips _checkMaxIndex(ETips tipsIndex)
    {
        // The bound is the serialized array length rather than Tips_Max, so a shorter array wraps
        // earlier.
        if (_tipsObjects.Length <= (int)tipsIndex)
        {
            tipsIndex = ETips.Tips0_PrevButton;
        }

        return tipsIndex;
    }
}
