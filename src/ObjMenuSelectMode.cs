/*
 * Mode-select menu that sets the game mode to reading or writing and then moves on to the category
 * menu. OnEnable starts the moon and button animations and locks writing mode until at least one
 * stage has been cleared. Once writing mode is unlocked, OnEnable also manages a saved deadline
 * that decides when the writing-mode explanation appears again. Open drops cached word data before
 * the base open, and Close stops the big moon animation that OnEnable started.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using RectPacking;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Animator))]
public class ObjMenuSelectMode : ObjMenuBase {

    //-------------------------------------------------------------------------

    [SerializeField]
    private GameObject _lockIcon = null;

    /// <summary>
    /// Shown when writing mode is unlocked but its first play has not been recorded yet; the shown
    /// code only ever turns it on.
    /// </summary>
    [SerializeField]
    private GameObject _newIcon = null;

    /// <summary>
    /// Passed to SaveWritingModeFirstPlayDateTime to set the next deadline; the explanation can
    /// appear again once the current time reaches that saved deadline.
    /// </summary>
    [SerializeField]
    [Header("writingモードオープン説明メッセージ 再表示期間間隔(N時間)")]
    public int WritingModeFirstPlayDateTimeRequestHour = 120;

    //-------------------------------------------------------------------------

    private static ObjMenuSelectMode _instance = null;
    /// <summary>
    /// Looked up from GameSystem on the first call and cached; Unity's null check means a destroyed
    /// instance is looked up again.
    /// </summary>
    public static ObjMenuSelectMode GetInstance() {
        if (!_instance) {
            _instance = GameSystem.GetInstance().ObjMenuSelectMode;
        }
        return _instance;
    }

    public override void Open()
	{
        CtrlWordDataHistory.GetInstance().ResetCachedWordData();

		base.Open();
	}

	public override void Close()
	{
        ObjMoon objMoon = ObjMoon.GetInstance();
        // Ends the big moon animation that OnEnable starts.
        objMoon.ClearBigMoonAnimation();

        base.Close();
	}

	public override void ChangePrev() {
        CtrlMenu.GetInstance().ChangeMenu(this, CtrlMenu.GetInstance().PopMenuObj(), true);
    }

    public void OnClickButtonModeReading() {
        GameSystem.GetInstance().Mode = GameSystem.EMode.Reading;
        _changeNext();
    }

    public void OnClickButtonModeWriting() {

        // OnEnable sets the lock icon from the stage clear count, so its visibility is the lock
        // state; while it is shown, pressing this only opens the lock message and the mode stays
        // unchanged.
        if (_lockIcon.activeSelf)
        {
            ObjMsgBoxSimpleBottomMessage objMsgBoxSimpleBottomMessage = ObjMsgBoxSimpleBottomMessage.GetInstance();
            objMsgBoxSimpleBottomMessage.Open(ObjMsgBoxSimpleBottomMessage.EMessageIndex.WritingModeLockInfo);
        }
        else
        {
            GameSystem.GetInstance().Mode = GameSystem.EMode.Writing;
            _changeNext();
        }
    }

    private void _changeNext() {
        // Both mode buttons lead to the category menu with false, while ChangePrev passes true
        // together with the popped menu.
        CtrlMenu.GetInstance().ChangeMenu(this, ObjMenuCategory.GetInstance(), false);
    }



    //-------------------------------------------------------------------------
    /// <summary>
    /// override type 
    /// </summary>
	protected override void OnEnable() {
        base.OnEnable();

        StartAnimButtons();

        ObjMoon objMoon = ObjMoon.GetInstance();
        objMoon.StartTitleAnimation();
        objMoon.StartBigMoonAnimation();

        CtrlSaveData ctrlSaveData = CtrlSaveData.GetInstance();
        int stageClearCount = ctrlSaveData.LoadStageClearCount();

        // A clear count of 0 or lower keeps writing mode locked; a count of 1 unlocks it.
        if (1 > stageClearCount) {
            _lockIcon.SetActive(true);
        }
        else {
            _lockIcon.SetActive(false);

            // writingモードのNewアイコンオープン前に日付をwriting offにしてしまった場合の考慮.
            if ( ! ctrlSaveData.LoadWritingModeFirstPlay())
            {
                _newIcon.SetActive(true);
            }

            // 再度説明を表示するためのカウンターを更新する
            if ( ! ctrlSaveData.IsExistWritingModeFirstPlayDateTime())
            {
                // On the first unlocked visit only a deadline is stored, so the explanation is not
                // shown on this visit.
                ctrlSaveData.SaveWritingModeFirstPlayDateTime(WritingModeFirstPlayDateTimeRequestHour);
            }
            else if (ctrlSaveData.LoadWritingModeFirstPlayDateTime() <= DateTime.Now) {
                // When the deadline has passed and writing mode was already played, a fixed value
                // replaces the configured interval and no message opens; otherwise the explanation
                // opens and the deadline is renewed with the configured interval.
                if (ctrlSaveData.LoadWritingModeFirstPlay())
                {
                    ctrlSaveData.SaveWritingModeFirstPlayDateTime(239976);
                }
                else
                {
                    // writing説明表示
                    ObjMsgBoxSimpleBottomMessage objMsgBoxSimpleBottomMessage = ObjMsgBoxSimpleBottomMessage.GetInstance();
                    objMsgBoxSimpleBottomMessage.Open(ObjMsgBoxSimpleBottomMessage.EMessageIndex.WritingModeInfo);
                    ctrlSaveData.SaveWritingModeFirstPlayDateTime(WritingModeFirstPlayDateTimeRequestHour);
                }
            }
        }
    }
}
