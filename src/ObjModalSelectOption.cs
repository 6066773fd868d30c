/*
 * Pre-play modal for the selected stage. It shows the stage label, master-rate fill, best score,
 * last play date and BGM choice. Play runs stage gating checks, and any of them can open a message
 * box and stop. Buttons share a one-second lock through _buttonReceived. Close fades out;
 * _onCompleteFadeout then either switches to the View Units menu or just deactivates. OnEnable
 * starts _runDelay, which animates the buttons and may show the stage-select tip, or for a locked
 * brush-up stage rewrites the label every second.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using DG.Tweening;

public class ObjModalSelectOption : ObjModalBase
{
  static private ObjModalSelectOption _instance = null;

  [SerializeField]
  private DOTweenAnimation _overlayImageFadeAnim;
  [SerializeField]
  private ObjToggleGroup _toggleGroup;
  [SerializeField]
  private ObjBigFillingMasterRate _objFillingMasterRate;
  [SerializeField]
  private GameObject _objButtonViewUnits;
  [SerializeField]
  private GameObject _objButtonSlowMode;
  [SerializeField]
  private UnityEngine.UI.Image _imageNewMark;
  [SerializeField]
  private TextMeshProUGUI _buttonStartLabel;
  [SerializeField]
  private TextMeshProUGUI _buttonStartShadowLabel;
  [SerializeField]
  private TextMeshProUGUI _bestScoreLabel;
  [SerializeField]
  private TextMeshProUGUI _lastPlayLabel;
  [SerializeField]
  private TextMeshProUGUI _bestScoreValueLabel;
  [SerializeField]
  private TextMeshProUGUI _lastPlayValueLabel;

  /// <summary>
  /// Set by OnClickViewUnits and read after the fade-out, because the menu switch waits for the
  /// fade to finish.
  /// </summary>
  private bool _isViewUnits = false;
  /// <summary>
  /// Holds the _runDelay handle so Close can stop its per-second loop.
  /// </summary>
  private IEnumerator _coroutine = null;

  private bool _alreadyTtsInstallMessage = false;
  /// <summary>
  /// The first Play click with low Emopa volume shows a message and returns; later clicks skip this
  /// check.
  /// </summary>
  private bool _alreadyEmopaMessage = false;
  /// <summary>
  /// While true, the guarded buttons ignore clicks; buttonReceived sets it and clears it again
  /// after one second.
  /// </summary>
  private bool _buttonReceived = false;

  static public ObjModalSelectOption GetInstance()
  {
    if (null == _instance) {
      _instance = GameSystem.GetInstance().ObjModalSelectOption;
    }
    return _instance;
  }

  public bool ButtonReceived
  {
    set
    {
      _buttonReceived = value;
    }
  }

  public void OnClickButtonClose()
  {
    Close();
  }

  public void OnClickButtonPlay()
  {
    if (CtrlTTS.GetInstance().IsEmopaVolumeLow && !_alreadyEmopaMessage) {
      ObjMsgBoxDefault.GetInstance().OpenCheckEmopa();
      _alreadyEmopaMessage = true;
      return;
    }

		{
			var ctrlQuestion = CtrlQuestion.GetInstance();
			// A locked exam stage with the free-first-date offer open shows that box and then goes
			// on to the next checks without returning. Without the offer, the continue box opens
			// and Play stops.
			if (ctrlQuestion.IsExamStage() && !ctrlQuestion.IsPlayEnableExamStage()) {
        if (CtrlExamFreeFirstDate.IsAvalableExamFreeFirstDate()) {
          ObjMsgBoxExamFreeFirstDate.GetInstance().Open();
        } else {
				  ObjMsgBoxExamStageContinue.GetInstance().OpenForExamStage();
          return;
        }
			}

			// This ranking check runs for every stage, not only ranking stages.
			if (!ctrlQuestion.IsPlayEnableRankingStage()) {
				ObjMsgBoxExamStageContinue.GetInstance().OpenForRankingStage();
				return;
			}

      if (ctrlQuestion.IsBrushUpStage()) {
        if (!ctrlQuestion.IsPlayEnableBrushUpStage()) {
          ObjMsgBoxExamStageContinue.GetInstance().OpenForBrushUpStage();
          return;
        }
				if (ctrlQuestion.IsCheckWordDataHistoryStage() && !ctrlQuestion.IsPlayEnableCheckWordDataHistoryStage()) {
					ObjMsgBoxSimpleMessage.GetInstance().Open(ObjMsgBoxSimpleMessage.EMessageIndex.PlayDisableCheckWordDataHistoryStage, false);
					return;
				}
				if (ctrlQuestion.IsRecordWordDataHistoryStage() && !ctrlQuestion.IsPlayEnableRecordWordDataHistoryStage()) {
					ObjMsgBoxSimpleMessage.GetInstance().Open(ObjMsgBoxSimpleMessage.EMessageIndex.PlayDisableRecordWordDataHistoryStage, false);
					return;
				}
			}
		}

    // The lock is checked only after gating, so a click that a check rejected does not lock the
    // buttons.
    if (_buttonReceived) {
      return;
    }
    buttonReceived();

    Close();
    _isViewUnits = false;

    CtrlMenu.GetInstance().IsOrderBlur = true;
    var fromMenu = CtrlMenu.GetInstance().NewMenu;
    CtrlMenu.GetInstance().ChangeMenuToGame(fromMenu);
  }

  /// <summary>
  /// The new id is compared before it is stored and then saved in every case. The BGM restarts only
  /// on a change, and a negative id first resets the shuffle order. For example, with BgmId 2,
  /// clicking 2 saves but does not restart.
  /// </summary>
  public void OnClickButtonSelectBgm(int index)
  {
    bool different = true;
    if (index == CtrlSound.GetInstance().BgmId) {
      different = false;
    }
    CtrlSound.GetInstance().BgmId = index;
    CtrlSaveData.GetInstance().SaveBgmId(index);

    if (different) {
      if (0 > index) {
        CtrlSound.GetInstance().ResetBgmIdShuffleArray();
      }
      CtrlSound.GetInstance().PlayBGM();
    }
  }

  public void OnClickViewUnits()
  {
    if (_buttonReceived) {
      return;
    }
    buttonReceived();

    _isViewUnits = true;
    Close();
  }

	public void OnClickSlowMode()
	{
		if (_buttonReceived) {
      return;
    }
    buttonReceived();

		ObjMsgBoxSlowMode.GetInstance().Open();
	}

	public void OnClickSettingVisual()
	{
		if (_buttonReceived) {
			return;
		}
		buttonReceived();
		ObjMenuSetting.GetInstance().OnClickButtonVisual();
	}

	public void OnClickSettingSound()
	{
		if (_buttonReceived) {
			return;
		}
		buttonReceived();
		ObjMenuSetting.GetInstance().OnClickButtonSound();
	}

	public override void Open()
  {
    var ctrlQuestion = CtrlQuestion.GetInstance();

    // ButtonRoot is activated first because Close treats an inactive ButtonRoot as already closed.
    ButtonRoot.SetActive(true);
    base.Open();
    gameObject.SetActive(true);

    _isViewUnits = false;
    ButtonReceived = false;

    string categoryAndStageLabel = ctrlQuestion.GetCategoryAndStageLabel();
    _buttonStartLabel.text = categoryAndStageLabel;
    _buttonStartShadowLabel.text = string.Empty;

    string string_small = "小学精选";
    string string_medium = "中考精选";
    string string_advanced = "高考精选";
    string string_cet4 = "四级精选";
    string string_exam = "测试";

    string labelText = _buttonStartLabel.text;

    bool isExam = false;
    bool hasCourseName = false;

    // The label is matched case-insensitively against the four course strings and the exam string,
    // and the four combinations pick the layout. A label with only the exam string gets TopFlush,
    // ratio 0.03, word spacing -452 and character spacing 4. Properties a branch does not set keep
    // their earlier values.
    if (labelText.ToLower().Contains(string_small.ToLower())
    || labelText.ToLower().Contains(string_medium.ToLower())
    || labelText.ToLower().Contains(string_advanced.ToLower())
    || labelText.ToLower().Contains (string_cet4.ToLower())) {
      hasCourseName = true;
    }
    if (labelText.ToLower().Contains(string_exam.ToLower())) {
      isExam = true;
    }

    if (hasCourseName && !isExam) {
      _buttonStartLabel.alignment = TMPro.TextAlignmentOptions.TopFlush;
      _buttonStartLabel.wordWrappingRatios = 0.18f;
    } else if (hasCourseName && isExam) {
      _buttonStartLabel.alignment = TMPro.TextAlignmentOptions.TopFlush;
      _buttonStartLabel.wordWrappingRatios = 0.17f;
      _buttonStartLabel.wordSpacing = -123f;
    } else if (!hasCourseName && isExam) {
      _buttonStartLabel.alignment = TMPro.TextAlignmentOptions.TopFlush;
      _buttonStartLabel.wordWrappingRatios = 0.03f;
      _buttonStartLabel.wordSpacing = -452f;
      _buttonStartLabel.characterSpacing = 4f;
    } else {
      _buttonStartLabel.alignment = TMPro.TextAlignmentOptions.Top;
      _buttonStartLabel.wordSpacing = 55f;
      _buttonStartLabel.characterSpacing = 4.5f;
    }


    bool displayFillingMasterRate = true;
    bool displayButtonViewUnits = true;
    bool displayButtonSlowMode = true;

    // Ranking stages hide all three items; exam stages hide only the slow-mode button.
    if (ctrlQuestion.IsRankingStage()) {
      displayFillingMasterRate = false;
      displayButtonViewUnits = false;
      displayButtonSlowMode = false;
    } else if (ctrlQuestion.IsExamStage()) {
      displayButtonSlowMode = false;
    }

    _objFillingMasterRate.gameObject.SetActive(displayFillingMasterRate);
    if (displayFillingMasterRate) {
      int stageMasterRate = ctrlQuestion.GetStagePlayInfoStageMasterRate();
      _objFillingMasterRate.Open(stageMasterRate, categoryAndStageLabel);
    }

    _objButtonViewUnits.SetActive(displayButtonViewUnits);
    _objButtonSlowMode.SetActive(displayButtonSlowMode);

    // The toggle index is BgmId shifted by one, so BgmId -1 maps to toggle 0.
    int index = CtrlSound.GetInstance().BgmId + 1;
    _toggleGroup.FirstSelectToggle(index, 1f);

    // On a locked brush-up stage the category label is replaced straight away by the date-time
    // string, before _runDelay starts updating it.
    if (ctrlQuestion.IsBrushUpStage() && !ctrlQuestion.IsPlayEnableBrushUpStage()) {
      _updateLabelDateTimeStringPlayEnableBrushUpStage();
    }


    // Brush-up stages leave both labels as they were. Otherwise the best score shows only when it
    // is above zero, and the last play date only when it is not empty.
    if (!ctrlQuestion.IsBrushUpStage()) {
      {
        int highScore = ctrlQuestion.GetStagePlayInfoHighScore();
        if (0 < highScore) {
          _bestScoreLabel.gameObject.SetActive(true);
          _bestScoreValueLabel.text = highScore.ToString();
        } else {
          _bestScoreLabel.gameObject.SetActive(false);
        }
      }

      {
        string lastPlayDate = ctrlQuestion.GetStagePlayInfoLastPlayDate();

        if (string.Empty != lastPlayDate) {
          _lastPlayLabel.gameObject.SetActive(true);
          _lastPlayValueLabel.text = lastPlayDate;
        } else {
          _lastPlayLabel.gameObject.SetActive(false);
        }
      }
    }

		CtrlQuestion.GetInstance().TestQuestionData();
	}

  public override void Close()
  {
    // ButtonRoot doubles as the open flag, so a second Close, such as after Play, returns here.
    if (!ButtonRoot.activeSelf) {
      return;
    }

    // Stops the brush-up loop in _runDelay, which would otherwise keep rewriting the label.
    if (null != _coroutine) {
      StopCoroutine(_coroutine);
      _coroutine = null;
    }

    ButtonRoot.SetActive(false);
    base.Close();

    _overlayImageFadeAnim.DOPlayBackwards();
    GetComponent<CanvasFader>().Play(true, true, _onCompleteFadeout);
  }

  /// <summary>
  /// Runs when the fade-out completes. The View Units switch happens only here, after the modal has
  /// faded.
  /// </summary>
  private void _onCompleteFadeout()
  {
    {
      if (_isViewUnits) {
        _isViewUnits = false;

        var fromMenu = CtrlMenu.GetInstance().NewMenu;
        var toMenu = ObjMenuViewUnits.GetInstance();
        CtrlMenu.GetInstance().ChangeMenu(fromMenu, toMenu, false);
      }
    }

    gameObject.SetActive(false);
  }

	protected override void OnEnable()
	{
    base.OnEnable();

    _overlayImageFadeAnim.DORestart(false);
    GetComponent<CanvasFader>().Play(false, true, null);

    // The short delay moves the button animation and checks to after enabling.
    _coroutine = _runDelay(0.01f);
    StartCoroutine(_coroutine);
  }

  private IEnumerator _runDelay(float duration)
  {
    yield return new WaitForSeconds(duration);

    StartAnimButtons();

    {
      var ctrlQuestion = CtrlQuestion.GetInstance();

      if (!ctrlQuestion.IsBrushUpStage()) {
        // With the normal mode and exam mode
        if (ctrlQuestion.IsNormalStage() || ctrlQuestion.IsExamStage()) {
          // The stage-select tip appears after half a second, only once at least one exam stage is
          // cleared and the first-view flag is still false.
          if (1 <= CtrlQuestion.GetInstance().GetAlreadyClearExamStageNum()) {
            if (!CtrlSaveData.GetInstance().LoadFirstViewSelectOptionToStageSelect()) {
              yield return new WaitForSeconds(0.5f);
              ObjMsgBoxDefault.GetInstance().OpenInfoStageSelect();
            }
          }
        }

        // Non-brush-up stages need no label updates, so the coroutine ends here.
        yield break;
      }

      if (ctrlQuestion.IsPlayEnableBrushUpStage()) {
        yield break;
      }

      // The loop refreshes the label every second until Close stops it or the object is
      // deactivated, which also stops its coroutines.
      while (true) {
        _updateLabelDateTimeStringPlayEnableBrushUpStage();
        yield return new WaitForSeconds(1);
      }
    }
  }

  private void _updateLabelDateTimeStringPlayEnableBrushUpStage()
  {
    _buttonStartLabel.text = CtrlWordDataHistory.GetInstance().GetDateTimeStringPlayEnableBrushUpStage();
    _buttonStartShadowLabel.text = string.Empty;
  }

  /// <summary>
  /// The one-second release coroutine is not stored, so Close does not stop it.
  /// </summary>
  private void buttonReceived ()
  {
		ButtonReceived = true;
		StartCoroutine (this._buttonReceivedCoroutine (1.0f));
  }

  private IEnumerator _buttonReceivedCoroutine (float duration)
	{
		yield return new WaitForSeconds (duration);
		ButtonReceived = false;
	}
}
