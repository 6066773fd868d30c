/*
 * Shows a percentage as a number and an image fill, either jumping straight to the target or
 * counting up to it with a DOTween int tween, depending on the screen's simple visual level. The
 * two-argument Open first styles or fills the sub-label, then hands off to the one-argument Open,
 * which resets the display and starts the count. Every displayed step goes through _setValue,
 * which writes to whichever percent text is active and sets the fill to value/100. The tween's
 * getter and setter share the _percent field, so the tween always reads back the step it last
 * wrote.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class ObjFillingMasterRate : MonoBehaviour
{
    [SerializeField]
    private Image _fillingImage = null;

    [SerializeField]
    private TMP_Text _percentText = null;
    [SerializeField]
    private TMP_Text _percentTextSimple = null;
    [SerializeField]
    private TMP_Text _subLabelText = null;
    [SerializeField]
    private TMP_Text _subLabelTextTH = null;

	[SerializeField]
	private float _duration = 2.0f;
	[SerializeField]
	private float _delay = 1.0f;
	[SerializeField]
	private DG.Tweening.Ease _easeType = Ease.OutBounce;

	/// <summary>
	/// _percent is the value currently shown. The tween reads it as its start value and writes each
	/// step back through _updatePercent.
	/// </summary>
	private int _percent = 0;
	private int _targetPercent;

    public virtual void Open(int targetPercent, string subLabel)
    {
        // When the alternate label _subLabelTextTH is assigned, the subLabel argument is not
        // shown. Instead, that label's existing text decides the spacing layout, and _subLabelText
        // is emptied.
        if(null != _subLabelText)
        {
            if (null != _subLabelTextTH)
            {
                string[] formalStage = new string[]{
                    "小学精选",
                    "中考精选",
                    "高考精选",
                    "四级精选"
                };
                
                string[] testStage = new string[]{
                    "测试"
                };
                
                string text = _subLabelTextTH.text;
                bool isTestStage = false;
                bool isFormalStage = false;
                
                // Each array is matched as a case-insensitive substring of the label's current
                // text, so one label can match both lists and take the combined branch.
                foreach(string s in formalStage)
                {
                    if (text.ToLower().Contains(s.ToLower()))
                    {
                        isFormalStage = true;
                    }
                }
                foreach (string s in testStage)
                {
                    if (text.ToLower().Contains(s.ToLower()))
                    {
                        isTestStage = true;
                    }
                }

                // The four branches cover every combination of the two flags. Only the branch
                // where neither list matched leaves the alignment unchanged.
                if (isFormalStage && !isTestStage)
                {
                    _subLabelTextTH.wordSpacing = 377;
                    _subLabelTextTH.alignment = TextAlignmentOptions.TopFlush;
                }
                else if (isFormalStage && isTestStage)
                {
                    _subLabelTextTH.wordWrappingRatios = 0;
                    _subLabelTextTH.wordSpacing = -140;
                    _subLabelTextTH.alignment = TextAlignmentOptions.TopFlush;
                }
                else if (!isFormalStage && isTestStage)
                {
                    // general stage test
                    _subLabelTextTH.wordWrappingRatios = 0;
                    _subLabelTextTH.wordSpacing = -452;
                    _subLabelTextTH.characterSpacing = 4;
                    _subLabelTextTH.alignment = TextAlignmentOptions.TopFlush;

                }
                else
                {
                    _subLabelTextTH.wordSpacing = 55;
                    _subLabelTextTH.characterSpacing = 4.5f;
                }

                _subLabelText.text = string.Empty;
            }
            else
            {
                _subLabelText.text = subLabel;
            }
        }

        Open(targetPercent);
    }

    public virtual void Open(int targetPercent)
	{
		// A count-up still running from an earlier Open stops here, so it cannot end at the old
		// target.
		DOTween.Kill(this);
		_percent = 0;
		_targetPercent = targetPercent;

		// The numeric text and the fill are reset before the mode check, so a reopened bar does
		// not keep showing the previous value during the tween delay.
		_percentText.text = string.Format("{0}", _percent);
		_fillingImage.fillAmount = 0.0f;

        // In simple visual level the plain text is shown and the final value is written at once
        // with no tween, so _percent stays 0 on this path.
        if(CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel ())
        {
            _percentTextSimple.gameObject.SetActive(true);
            _percentText.gameObject.SetActive(false);

            _setValue(targetPercent);
        }
        else
        {
            _percentTextSimple.gameObject.SetActive(false);
            _percentText.gameObject.SetActive(true);

    		// The int tween runs from _percent (0) to _targetPercent over _duration, after _delay.
    		// SetTarget(this) is what lets DOTween.Kill(this) in the next Open find and stop it.
    		DOTween.To(
    			() => {
    				return _percent;
    			},
    			(value) => {
    				_updatePercent(value);
    			},
    			_targetPercent,
    			_duration
    		)
    			.SetTarget(this)
    			.SetEase(_easeType)
    			.SetDelay(_delay)
    			.OnComplete(_completeUpdatePercent);
        }
	}

    /// <summary>
    /// This is the tween's setter. It stores the step so the getter stays in sync, then refreshes
    /// the text and fill.
    /// </summary>
    private int _updatePercent(int value)
    {
        _percent = value;
        _setValue(value);
        return _percent;
    }

	private void _completeUpdatePercent()
	{
	}

	private void _setValue(int value)
	{
        // Writes to whichever text Open activated. For example, a value of 75 gives "75%" and a
        // fill of 0.75, and 100 fills the image completely.
        if (_percentText.gameObject.activeSelf)
        {
            _percentText.text = string.Format("{0}%", value);
        }
        else
        {
            _percentTextSimple.text = string.Format("{0}%", value);
        }
        _fillingImage.fillAmount = (float)value / 100.0f;
	}
}
