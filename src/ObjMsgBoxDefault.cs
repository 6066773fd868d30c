/*
 * Drives one shared message box with up to four buttons, filling it with the body text, visible
 * buttons, labels and click handlers of a fixed prompt and then opening it. Every public Open
 * method follows the same order: SetText, SetButtonActive on buttons 0 to 3, SetButtonText and
 * SetButtonAction on the visible buttons, the Delay, then Open. The handlers close the box and
 * then record the choice in save data or CtrlTTS, switch the menu, open an external page or quit.
 * The ObjMsgBoxBase on the same GameObject is cached in _msgBoxBase, which both Start and the lazy
 * property fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjMsgBoxDefault : MonoBehaviour
{
	/// <summary>
	/// Body texts edited in the inspector; each Open method passes one of them to SetText, so a
	/// prompt's wording changes without a code change.
	/// </summary>
	[SerializeField] [Multiline] private string _categoryInfoText;
	[SerializeField] [Multiline] private string _categoryLockInfoText;
	[SerializeField] [Multiline] private string _stageLockInfoText;
	[SerializeField] [Multiline] private string _adOffText;
	[SerializeField] [Multiline] private string _otherAppText;
	[SerializeField] [Multiline] private string _checkTtsText;
	[SerializeField] [Multiline] private string _checkEmopaText;
	[SerializeField] [Multiline] private string _openWritingModeInfoText;
	[SerializeField] [Multiline] private string _lockWritingModeInfoText;
	[SerializeField] [Multiline] private string _appQuitText;
	[SerializeField] [Multiline] private string _firstCheckOnText;
	[SerializeField] [Multiline] private string _firstCheckOffText;
	[SerializeField] [Multiline] private string _infoStageSelectText;
	[SerializeField] [Multiline] private string _infoBrushUpText;
	[SerializeField] [Multiline] private string _firstSiteDictionaryText;
	[SerializeField] [Multiline] private string _iapCancelText;

	[SerializeField] private RectTransform _msgBoxOverlayPos;
	[SerializeField] [Header("画面遷移時に自動オープンするタイプのディレイタイム")] private float _delayChangeMenu = 2.0f;
	/// <summary>
	/// Written to ObjMsgBoxBase.Delay by every Open method here; it is 0.2 unless the inspector
	/// overrides it.
	/// </summary>
	[SerializeField] [Header("デフォルトのディレイタイム")] private float _delayDefault = 0.2f;
	
	private static ObjMsgBoxDefault _instance = null;
	
	private ObjMsgBoxBase _msgBoxBase;
	 
	public static ObjMsgBoxDefault GetInstance()
	{
		// Unity's overloaded bool test also treats a destroyed object as false, so a destroyed
		// cached instance is fetched again from GameSystem.
		if (!_instance)
		{
			_instance = GameSystem.GetInstance().ObjMsgBoxDefault;
		}
		
		return _instance;
	}
	
	public ObjMsgBoxBase ObjMsgBoxBase
	{
		get
		{
			// The lazy lookup lets the Open methods work even when they are called before Start
			// has run.
			if (null == _msgBoxBase)
			{
				_msgBoxBase = gameObject.GetComponent<ObjMsgBoxBase>();
			}
			return _msgBoxBase;
		}
	}

	//============================================================
	// Unity Monobehavior Functions
	//============================================================
	private void Start()
	{
		// Fills the same cache the property fills. Close reads the field directly, so it relies on
		// this call or on an earlier property access.
		_msgBoxBase = gameObject.GetComponent<ObjMsgBoxBase>();
	}

	//============================================================
	// Public Functions
	//============================================================
	public void Open()
	{
		// Goes through the property so the component is found if it is not yet cached.
		ObjMsgBoxBase.Open();
	}

	public void Close()
	{
		_msgBoxBase.Close();
	}

	//============================================================
	// Open Functions
	//============================================================
	// メニュー画面カテゴリロック情報
	public void OpenMenuCategoryLockInfo()
	{
		// Button 0 closes, button 3 goes to the shop, and buttons 1 and 2 are hidden. Only button
		// 0's label is set, so button 3 shows whatever label the box already has for it.
		ObjMsgBoxBase.SetText(_categoryLockInfoText);
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, false);
		ObjMsgBoxBase.SetButtonActive(2, false);
		// Every button's active state is written, so visibility never carries over from the
		// previous prompt. Labels and actions of hidden buttons are left as they were.
		ObjMsgBoxBase.SetButtonActive(3, true);
		ObjMsgBoxBase.SetButtonText(0, "OK");
		ObjMsgBoxBase.SetButtonAction(0, _buttonActionCloseOnly);
		ObjMsgBoxBase.SetButtonAction(3, _buttonShop);
		ObjMsgBoxBase.Delay = _delayDefault;
		Open();
	}

	/// <summary>
	/// Shared by every button whose only job is to dismiss the box.
	/// </summary>
	private void _buttonActionCloseOnly()
	{
		Close();
	}
	
	private void _buttonShop()
	{
		// Closes before switching from CtrlMenu's current NewMenu to the shop screen, with false
		// passed as the third argument.
		Close();
		Debug.LogError("LockAll : Shop");
		CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuShop.GetInstance(), false);
	}
	
	// メニュー画面ルート解放情報
	public void OpenMenuStageLockInfo()
	{
		// Same layout and handlers as the category lock prompt; only the body text differs.
		ObjMsgBoxBase.SetText(_stageLockInfoText);
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, false);
		ObjMsgBoxBase.SetButtonActive(2, false); 
		ObjMsgBoxBase.SetButtonActive(3, true);
		ObjMsgBoxBase.SetButtonText(0, "OK");
		ObjMsgBoxBase.SetButtonAction(0, _buttonActionCloseOnly);
		ObjMsgBoxBase.SetButtonAction(3, _buttonShop);
		ObjMsgBoxBase.Delay = _delayDefault;
		Open();
	}

	// 広告オフ案内
	public void OpenAdOff()
	{
		// Button 0 opens the shop through _buttonActionAdOff and button 1 only closes; buttons 2
		// and 3 are hidden.
		ObjMsgBoxBase.SetText(_adOffText);
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, true);
		ObjMsgBoxBase.SetButtonActive(2, false); 
		ObjMsgBoxBase.SetButtonActive(3, false);
		ObjMsgBoxBase.SetButtonText(0, "查看商品");
		ObjMsgBoxBase.SetButtonText(1, "返回");
		ObjMsgBoxBase.SetButtonAction(0, _buttonActionAdOff);
		ObjMsgBoxBase.SetButtonAction(1, _buttonActionCloseOnly);
		ObjMsgBoxBase.Delay = _delayDefault;
		Open();
	}
	
	private void _buttonActionAdOff()
	{
		Close();
		// SwapBackMenu is assigned before ChangeMenu, so the result screen is already set when the
		// menu switches to the shop.
		CtrlMenu.GetInstance().SwapBackMenu = ObjMenuResult.GetInstance();
		CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuShop.GetInstance(), false);
	}

	public void OpenOtherApp()
	{
		// Three buttons are shown, each with its own handler. Buttons 0 and 1 clear the saved
		// other-app check time, while button 2 refreshes it.
		ObjMsgBoxBase.SetText(_otherAppText);
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, true);
		ObjMsgBoxBase.SetButtonActive(2, true);
		ObjMsgBoxBase.SetButtonActive(3, false);
		ObjMsgBoxBase.SetButtonText(0, "确定");
		ObjMsgBoxBase.SetButtonText(1, "取消");
		ObjMsgBoxBase.SetButtonText(2, "返回");
		ObjMsgBoxBase.SetButtonAction(0, _buttonActionOtherApp);
		ObjMsgBoxBase.SetButtonAction(1, _buttonActionOtherAppClose);
		ObjMsgBoxBase.SetButtonAction(2, _buttonActionOtherAppNext);
		ObjMsgBoxBase.Delay = _delayDefault;
		Open();
	}
	
	private void _buttonActionOtherApp()
	{
		Close();
		CtrlSaveData.GetInstance().ClearCheckOtherAppDateTime();
		// Clears the saved time and then hands an external page to the system through
		// Application.OpenURL.
		Application.OpenURL("https://www.taptap.com/app/175475");
	}
	
	private void _buttonActionOtherAppClose()
	{
		CtrlSaveData.GetInstance().ClearCheckOtherAppDateTime();
		Close();
	}
	
	private void _buttonActionOtherAppNext()
	{
		// This is the only choice in the prompt that refreshes the saved time instead of clearing
		// it.
		CtrlSaveData.GetInstance().UpdateCheckOtherAppDateTime();
		Close();
	}
	
	public void OpenCheckTts()
	{
		// Button 0 opens an external page and quits the app; button 1 only closes.
		ObjMsgBoxBase.SetText(_checkTtsText);
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, true);
		ObjMsgBoxBase.SetButtonActive(2, false);
		ObjMsgBoxBase.SetButtonActive(3, false);
		ObjMsgBoxBase.SetButtonText(0, "安装");
		ObjMsgBoxBase.SetButtonText(1, "取消");
		ObjMsgBoxBase.SetButtonAction(0, _buttonActionCheckTts0);
		ObjMsgBoxBase.SetButtonAction(1, _buttonActionCheckTts1);
		ObjMsgBoxBase.Delay = _delayDefault;
		Open();
	}
	
	private void _buttonActionCheckTts0()
	{
		Close();
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.google.android.tts&hl=ja");
		// Quit runs straight after OpenURL, so the app ends as soon as the page request is made.
		Application.Quit();
	}
	
	private void _buttonActionCheckTts1()
	{
		Close();
	}
	
	public void OpenCheckEmopa()
	{
		// All three buttons are shown. Button 0 updates the CtrlTTS check time and opens sound
		// settings, button 1 disables the check, and button 2 only updates the time before
		// closing.
		ObjMsgBoxBase.SetText(_checkEmopaText);
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, true);
		ObjMsgBoxBase.SetButtonActive(2, true);
		ObjMsgBoxBase.SetButtonActive(3, false);
		ObjMsgBoxBase.SetButtonText(0, "设置");
		ObjMsgBoxBase.SetButtonText(1, "不再显示");
		ObjMsgBoxBase.SetButtonText(2, "返回");
		ObjMsgBoxBase.SetButtonAction(0, _buttonActionCheckEmopa0);
		ObjMsgBoxBase.SetButtonAction(1, _buttonActionCheckEmopa1);
		ObjMsgBoxBase.SetButtonAction(2, _buttonActionCheckEmopa2);
		ObjMsgBoxBase.Delay = _delayDefault;
		Open();
	}
	
	private void _buttonActionCheckEmopa0()
	{
		Close();
		// The box is already closed by the time the check time is updated and the sound settings
		// are opened.
		CtrlTTS.GetInstance().UpdateCheckEmoparDateTime();
		CtrlTTS.GetInstance().OpenSoundSetting();
	}
	
	private void _buttonActionCheckEmopa1()
	{
		CtrlTTS.GetInstance().DisableCheckEmoparDateTime();
		Close();
	}

	private void _buttonActionCheckEmopa2()
	{
		CtrlTTS.GetInstance().UpdateCheckEmoparDateTime();
		Close();
	}
	
	public void OpenAppQuit()
	{
		// Button 0 is hidden, so quit sits on button 1 and return on button 2. Button 2 is bound
		// straight to Close rather than through a wrapper.
		ObjMsgBoxBase.SetText(_appQuitText);
		ObjMsgBoxBase.SetButtonActive(0, false);
		ObjMsgBoxBase.SetButtonActive(1, true);
		ObjMsgBoxBase.SetButtonActive(2, true);
		ObjMsgBoxBase.SetButtonActive(3, false);
		ObjMsgBoxBase.SetButtonText(1, "结束");
		ObjMsgBoxBase.SetButtonText(2, "返回");
		ObjMsgBoxBase.SetButtonAction(1, _buttonActionAppQuit);
		ObjMsgBoxBase.SetButtonAction(2, Close);
		ObjMsgBoxBase.Delay = _delayDefault;
		Open();
	}
	
	private void _buttonActionAppQuit()
	{
		Close();
		// Application.Quit ends a built player but is ignored when running in the Unity editor.
		Application.Quit();
	}

	public void OpenFirstCheckOnText()
	{
		// One of five prompts with the same layout: button 0 saves a true flag and closes, button
		// 2 only closes, and buttons 1 and 3 are hidden. The method never reads the flag itself
		// and opens on every call.
		ObjMsgBoxBase.SetText(_firstCheckOnText);
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, false);
		ObjMsgBoxBase.SetButtonActive(2, true);
		ObjMsgBoxBase.SetButtonActive(3, false);
		ObjMsgBoxBase.SetButtonText(0, "不再显示");
		ObjMsgBoxBase.SetButtonText(2, "返回");
		ObjMsgBoxBase.SetButtonAction(0, _buttonActionFirstCheckOn0);
		ObjMsgBoxBase.SetButtonAction(2, _buttonActionFirstCheckOn2);
		ObjMsgBoxBase.Delay = _delayDefault;
		Open();
	}
	
	private void _buttonActionFirstCheckOn0()
	{
		// The flag is saved before Close, and nothing in this class sets it back to false.
		CtrlSaveData.GetInstance().SaveFirstCheckOn(true);
		Close();
	}
	
	private void _buttonActionFirstCheckOn2()
	{
		Close();
	}
	
	public void OpenFirstCheckOffText()
	{
		// Same layout as the check-on prompt; only the body text and the saved flag differ.
		ObjMsgBoxBase.SetText(_firstCheckOffText);
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, false);
		ObjMsgBoxBase.SetButtonActive(2, true);
		ObjMsgBoxBase.SetButtonActive(3, false);
		ObjMsgBoxBase.SetButtonText(0, "不再显示");
		ObjMsgBoxBase.SetButtonText(2, "返回");
		ObjMsgBoxBase.SetButtonAction(0, _buttonActionFirstCheckOff0);
		ObjMsgBoxBase.SetButtonAction(2, _buttonActionFirstCheckOff2);
		ObjMsgBoxBase.Delay = _delayDefault;
		Open();
	}
	
	private void _buttonActionFirstCheckOff0()
	{
		// Saves the check-off flag, which is separate from the check-on flag.
		CtrlSaveData.GetInstance().SaveFirstCheckOff(true);
		Close();
	}
	
	private void _buttonActionFirstCheckOff2()
	{
		Close();
	}
	
	public void OpenInfoStageSelect()
	{
		// Button 0 saves its flag through SaveFirstViewSelectOptionToStageSelect.
		ObjMsgBoxBase.SetText(_infoStageSelectText);
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, false);
		ObjMsgBoxBase.SetButtonActive(2, true);
		ObjMsgBoxBase.SetButtonActive(3, false);
		ObjMsgBoxBase.SetButtonText(0, "不再显示");
		ObjMsgBoxBase.SetButtonText(2, "返回");
		ObjMsgBoxBase.SetButtonAction(0, _buttonActionInfoStageSelect0);
		ObjMsgBoxBase.SetButtonAction(2, _buttonActionInfoStageSelect2);
		ObjMsgBoxBase.Delay = _delayDefault;
		Open();
	}
	
	private void _buttonActionInfoStageSelect0()
	{
		CtrlSaveData.GetInstance().SaveFirstViewSelectOptionToStageSelect(true);
		Close();
	}
	
	private void _buttonActionInfoStageSelect2()
	{
		Close();
	}
	
	public void OpenInfoBrushUp()
	{
		// Same layout again; button 0 records its flag through SaveFirstViewBrushUpCategory.
		ObjMsgBoxBase.SetText(_infoBrushUpText);
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, false);
		ObjMsgBoxBase.SetButtonActive(2, true);
		ObjMsgBoxBase.SetButtonActive(3, false);
		ObjMsgBoxBase.SetButtonText(0, "不再显示");
		ObjMsgBoxBase.SetButtonText(2, "返回");
		ObjMsgBoxBase.SetButtonAction(0, _buttonActionInfoBrushUp0);
		ObjMsgBoxBase.SetButtonAction(2, _buttonActionInfoBrushUp2);
		ObjMsgBoxBase.Delay = _delayDefault;
		Open();
	}
	
	private void _buttonActionInfoBrushUp0()
	{
		CtrlSaveData.GetInstance().SaveFirstViewBrushUpCategory(true);
		Close();
	}
	
	private void _buttonActionInfoBrushUp2()
	{
		Close();
	}
	
	public void OpenFirstSiteDictionaryText()
	{
		// Same layout again; button 0 records its flag through SaveFirstSiteDictionary.
		ObjMsgBoxBase.SetText(_firstSiteDictionaryText);
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, false);
		ObjMsgBoxBase.SetButtonActive(2, true);
		ObjMsgBoxBase.SetButtonActive(3, false);
		ObjMsgBoxBase.SetButtonText(0, "不再显示");
		ObjMsgBoxBase.SetButtonText(2, "返回");
		ObjMsgBoxBase.SetButtonAction(0, _buttonActionFirstSiteDictionary0);
		ObjMsgBoxBase.SetButtonAction(2, _buttonActionFirstSiteDictionary2);
		ObjMsgBoxBase.Delay = _delayDefault;
		Open();
	}
	
	private void _buttonActionFirstSiteDictionary0()
	{
		CtrlSaveData.GetInstance().SaveFirstSiteDictionary(true);
		Close();
	}
	
	private void _buttonActionFirstSiteDictionary2()
	{
		Close();
	}
	
	// IAP解約
	public void OpenIapCancel()
	{
		// Button 0 leads to a help page and button 1 only closes; buttons 2 and 3 are hidden.
		ObjMsgBoxBase.SetText(_iapCancelText);
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, true);
		ObjMsgBoxBase.SetButtonActive(2, false); 
		ObjMsgBoxBase.SetButtonActive(3, false);
		ObjMsgBoxBase.SetButtonText(0, "确认解约");
		ObjMsgBoxBase.SetButtonText(1, "返回");
		ObjMsgBoxBase.SetButtonAction(0, _buttonActionIapCancel);
		ObjMsgBoxBase.SetButtonAction(1, _buttonActionCloseOnly);
		ObjMsgBoxBase.Delay = _delayDefault;
		Open();
	}
	
	private void _buttonActionIapCancel()
	{
		Close();
		// The page opens through ObjWebView, not through Application.OpenURL as the other link
		// handlers do. Both trailing arguments are passed as true.
		var objWebView = ObjWebView.GetInstance();
		objWebView.Open("https://support.google.com/googleplay/answer/7018481?co=GENIE.Platform%3DAndroid&hl=ja", true, true);
	}
}
