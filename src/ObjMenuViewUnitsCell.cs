/*
 * Binds one word entry to a recycled scroller row and handles the row's buttons and check toggle.
 * SetData stores the entry and the scroller. It fills the two texts, shows the master-rate slider
 * except on ranking stages, and syncs the toggle while a guard flag is raised. Result entries get
 * a rank icon and tint; other entries are tinted by master rate. Changing the toggle writes the
 * new value back into the shared entry, updates the check history, and refreshes every active
 * cell, which calls RefreshCellView on each one. The other buttons open pages in the web view or
 * speak the word.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class ObjMenuViewUnitsCell : EnhancedScrollerCellView
{
  /// <summary>
  /// OnClickImageSearch escapes the English word with ModelWordDictionary.EscapeWord and places it
  /// between this prefix and the empty postfix.
  /// </summary>
  static private readonly string _urlImageSearchPrefix = "https://cn.bing.com/images/search?q=";
  static private readonly string _urlImageSearchPostfix = string.Empty;
  /// <summary>
  /// Rich-text tags that _createMissCharString wraps around each selected character; the colour is
  /// written as six hex digits followed by two alpha digits.
  /// </summary>
  static private readonly string MissCharColorTagHeader = "<color=#" + "FF5D00" + "DE" + ">";
  static private readonly string MissCharColorTagFooter = "</color>";

  /// <summary>
  /// These three tints serve both for result ratings and for the master-rate bands that SetData
  /// applies when an entry is not a result.
  /// </summary>
  static private readonly Color _colorRankGood = new Color(0.8235294f, 0.59607846f, 0.16862746f, 0.1254902f);
  static private readonly Color _colorRankNormal = new Color(0.5647059f, 0.36862746f, 0f, 0.1254902f);
  static private readonly Color _colorRankBad = new Color(0.42745098f, 0.36078432f, 0f, 0.1254902f);

  [SerializeField]
  private TMPro.TextMeshProUGUI _mainText;
  [SerializeField]
  private TMPro.TextMeshProUGUI _subText;
  [SerializeField]
  private ObjSliderMasterRate _objSlider;
  [SerializeField]
  private Image _bgImage;

  [SerializeField]
  private GameObject _iconRankRoot;
  [SerializeField]
  private Image _iconRankGood;
  [SerializeField]
  private Image _iconRankNormal;
  [SerializeField]
  private Image _iconRankBad;

  [SerializeField]
  private Toggle _toggleCheck;
    
  /// <summary>
  /// The entry object is shared with CtrlQuestion, so setting _checkEnable in OnToggleChangeCheck
  /// changes the data that CtrlQuestion holds.
  /// </summary>
  private CtrlQuestion.DataScrollViewUnit _data;
	/// <summary>
	/// This flag is raised while code assigns _toggleCheck.isOn, so OnToggleChangeCheck ignores the
	/// callback that the assignment can fire; without it, rebinding a recycled row would add or
	/// delete history entries.
	/// </summary>
	private bool _toggleValueChangeDisable = false;
	private EnhancedScroller _scroller;

  /// <summary>
  /// This must run before any click handler, because they all read _data and _scroller.
  /// </summary>
  public void SetData(EnhancedScroller scroller, CtrlQuestion.DataScrollViewUnit data)
  {
		_scroller = scroller;
    _data = data;

    _subText.text = data._jpWord;
    // Zero means no characters are marked; any other value is passed on as the flag for
    // _createMissCharString.
    if (0 != data._missCharNumber) {
      _mainText.text = _createMissCharString(data._enWord, data._missCharNumber);
    } else {
      _mainText.text = data._enWord;
    }

    if (!CtrlQuestion.GetInstance().IsRankingStage()) {
      if (!_objSlider.gameObject.activeSelf) {
        _objSlider.gameObject.SetActive(true);
      }
      _objSlider.SetSlider(data._masterRate, 0f, false, false);
    } else {
      if (_objSlider.gameObject.activeSelf) {
        _objSlider.gameObject.SetActive(false);
      }
    }

		// The toggle is synced here on every bind because the row is reused for different entries.
		_toggleValueChangeDisable = true;
		_toggleCheck.isOn = _data._checkEnable;
		_toggleValueChangeDisable = false;

    // On results the rating picks the icon and tint; otherwise the background shows the
    // master-rate band and the rank icons are hidden.
    if (data._isResult) {
      if (!_iconRankRoot.activeSelf) {
        _iconRankRoot.SetActive(true);
      }
      switch (data._resultRating)
      {
        case CtrlQuestion.WordResultRating.kGood:
          _changeRankVisual(true, false, false, _colorRankGood);
          break;
        case CtrlQuestion.WordResultRating.kNormal:
          _changeRankVisual(false, true, false, _colorRankNormal);
          break;
        case CtrlQuestion.WordResultRating.kBad:
          _changeRankVisual(false, false, true, _colorRankBad);
          break;
        // For an unknown rating the icons and tint stay as the row's previous binding left them.
        default:
          break;
      }
    } else {
      if (_iconRankRoot.activeSelf) {
        _iconRankRoot.SetActive(false);
      }
      // Only exactly 100 gets the good tint. Values from 50 to 99 get the normal tint, and
      // anything lower gets the bad tint; for example, 75 gives the normal tint.
      if (100 == data._masterRate) {
        if (_colorRankGood != _bgImage.color) {
          _bgImage.color = _colorRankGood;
        }
      } else if (50 <= data._masterRate) {
        if (_colorRankNormal != _bgImage.color) {
          _bgImage.color = _colorRankNormal;
        }
      } else {
        if (_colorRankBad != _bgImage.color) {
          _bgImage.color = _colorRankBad;
        }
      }
    }
  }

  /// <summary>
  /// Each icon flag and the colour are written only when they differ from the current value.
  /// </summary>
  private void _changeRankVisual(bool rankGood, bool rankNormal, bool rankBad, Color bgColor)
  {
    if (rankGood != _iconRankGood.enabled) {
      _iconRankGood.enabled = rankGood;
    }
    if (rankNormal != _iconRankNormal.enabled) {
      _iconRankNormal.enabled = rankNormal;
    }
    if (rankBad != _iconRankBad.enabled) {
      _iconRankBad.enabled = rankBad;
    }
    if (bgColor != _bgImage.color) {
      _bgImage.color = bgColor;
    }
  }

  /// <summary>
  /// For each index i where Utility.CheckFlag(flag, i) holds, the character is wrapped in the
  /// colour tags. For example, if it holds for 0 and 2 of "cat", the result is tag+c+end, a,
  /// tag+t+end.
  /// </summary>
  private string _createMissCharString(string wordText, int missCharNumberFlag)
  {
    // The builder is shared through Utility, so it is reset first to drop earlier contents.
    Utility.ResetStringBuilder();

    for (int i = 0; i < wordText.Length; ++i) {
      if (Utility.CheckFlag(missCharNumberFlag, i)) {
        Utility.AppendStringBuilder(MissCharColorTagHeader);
        Utility.AppendStringBuilder(wordText[i]);
        Utility.AppendStringBuilder(MissCharColorTagFooter);
      } else {
        Utility.AppendStringBuilder(wordText[i]);
      }
    }

    return Utility.GetStringBuilder();
  }

  public void OnClickImageSearch()
  {
    string url = _urlImageSearchPrefix + ModelWordDictionary.EscapeWord(_data._enWord) + _urlImageSearchPostfix;
    // The log prints the full URL and then each of its three parts.
    Debug.LogWarning("# OnClickImageSearch URL: " + url + "," + _urlImageSearchPrefix + "," + ModelWordDictionary.EscapeWord(_data._enWord) + "," + _urlImageSearchPostfix);

    var objWebView = ObjWebView.GetInstance();
    objWebView.Open(url, false, false);
  }

  public void OnClickDict()
  {
    var ctrlSaveData = CtrlSaveData.GetInstance();

    // The saved site setting is an integer cast to the enum; only the alc site turns on TTS
    // reading in the web view.
    var dictSite = (ModelWordDictionary.EDictionarySite)ctrlSaveData.LoadWordSiteDictionary();

    string url = ModelWordDictionary.GetWordDictionaryUrl(_data._enWord, dictSite);

    bool ttsReading = false;
    if (ModelWordDictionary.EDictionarySite.alc == dictSite) {
      ttsReading = true;
    }

    var objWebView = ObjWebView.GetInstance();
    // _onClickDict is passed as the web view's callback.
    objWebView.Open(url, _onClickDict, ttsReading, false);
  }

  /// <summary>
  /// Shows the first-time dictionary message while the saved first-site flag is still false.
  /// </summary>
  private void _onClickDict()
  {
    var ctrlSaveData = CtrlSaveData.GetInstance();
    if (!ctrlSaveData.LoadFirstSiteDictionary()) {
      ObjMsgBoxDefault.GetInstance().OpenFirstSiteDictionaryText();
    }
  }

  public void OnClickExample()
  {
    var ctrlSaveData = CtrlSaveData.GetInstance();
    Debug.LogError("%%%% OnClickExample open URL:" + _data._enWord + "," + ctrlSaveData.LoadWordSiteExample());
    string url = ModelWordDictionary.GetWordExampleUrl(_data._enWord, ctrlSaveData.LoadWordSiteExample());

    var objWebView = ObjWebView.GetInstance();
    objWebView.Open(url, _onClickExample, false, false);
  }

  /// <summary>
  /// This uses the same first-site dictionary flag and message as _onClickDict.
  /// </summary>
  private void _onClickExample()
  {
    var ctrlSaveData = CtrlSaveData.GetInstance();
    if (!ctrlSaveData.LoadFirstSiteDictionary()) {
      ObjMsgBoxDefault.GetInstance().OpenFirstSiteDictionaryText();
    }
  }

  public void OnClickVoice()
  {
    var ctrlTTS = CtrlTTS.GetInstance();
    // When the TTS install check asks for a message, that box opens and nothing is spoken.
    if (ctrlTTS.IsCheckTtsInstallMessage()) {
      ObjMsgBoxDefault.GetInstance().OpenCheckTts();
      return;
    }

    ctrlTTS.Play(_data._enWord, true, false, false);

    var ctrlSaveData = CtrlSaveData.GetInstance();
    // After the first playback the saved voice-icon flag is cleared; the save happens only when
    // the flag was still set.
    if (ctrlSaveData.LoadIconVoice()) {
      ctrlSaveData.SaveIconVoice(false);
    }
  }

  public void OnToggleChangeCheck(bool isOn)
  {
    if (_toggleValueChangeDisable) {
			return;
    }
    var ctrlSaveData = CtrlSaveData.GetInstance();

    Debug.Log("[ms020] OnToggleChangeCheck : " + isOn + " _data._checkEnable : " + _data._checkEnable);

    // The value is written back before the history calls, so CtrlQuestion sees the new value in
    // the refresh that follows.
    _data._checkEnable = isOn;

    if (isOn) {
      CtrlWordDataHistory.GetInstance().AddWordDataHistory(CtrlQuestion.StageIdCheckWordDataHistory,
                                                           _data._stageIndex,
                                                           _data._questionIndex);
      if (!ctrlSaveData.LoadFirstCheckOn()) {
        ObjMsgBoxDefault.GetInstance().OpenFirstCheckOnText();
      }
    } else {
      CtrlWordDataHistory.GetInstance().DeleteWordDataHistory(CtrlQuestion.StageIdCheckWordDataHistory,
                                                              _data._stageIndex,
                                                              _data._questionIndex);
      if (!ctrlSaveData.LoadFirstCheckOff()) {
        ObjMsgBoxDefault.GetInstance().OpenFirstCheckOffText();
      }
    }

    // After CtrlQuestion is told, every visible row is refreshed so that rows showing the same
    // word can resync their toggles through RefreshCellView.
    CtrlQuestion.GetInstance().RefreshResultDataScrollViewUnitsCheckEnable(_data);
    _scroller.RefreshActiveCellViews();
  }

	/// <summary>
	/// Resyncs only the toggle, under the same guard as SetData, so the refresh does not call back
	/// into OnToggleChangeCheck.
	/// </summary>
	public override void RefreshCellView()
	{
		_toggleValueChangeDisable = true;
		_toggleCheck.isOn = _data._checkEnable;
		_toggleValueChangeDisable = false;
	}
}
