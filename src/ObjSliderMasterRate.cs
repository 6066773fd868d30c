/*
 * Drives a UI slider and a percent label toward an integer rate, and hides the whole object for a
 * negative rate. SetSlider resets both to zero and then tweens the private _percent up to the
 * rate. Each tweened step goes through _updatePercent, which writes the slider value and, if
 * enabled, the label.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObjSliderMasterRate : MonoBehaviour
{
    [SerializeField]
    private Slider _slider;

    [SerializeField]
    private TMP_Text _percentText;

    private int _percent = 0;
    [SerializeField]
    private float _sliderDuration = 1f;

    [SerializeField]
    private Ease _easeType = Ease.InSine;

    private bool _percentTextUpdateEnable = true;

    public void SetSlider(int rate, float delay = 0f, bool sliderAnimation = true, bool percentTextUpdateEnable = true)
    {
        _percentTextUpdateEnable = percentTextUpdateEnable;

        // Any negative rate means "no rate": the object is hidden and nothing else is touched.
        if (0 > rate)
        {
            if (this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(false);
            }

            return;
        }

        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        // 現在と同じ値の場合
        if (rate == (int)_slider.value)
        {
            // The comparison truncates the slider value, so an unchanged rate neither restarts the
            // animation nor reactivates the text flag's effect.
            return;
        }

        // 0で初期化
        _slider.value = 0;
        _percent = 0;

        // With live updates off, the label jumps straight to the final value while only the slider
        // animates.
        if (!_percentTextUpdateEnable)
        {
            _percentText.text = string.Format("{0}%", rate);
        }

        if (sliderAnimation)
        {
            // The getter reads _percent and the setter routes each int step through
            // _updatePercent. For example, rate 75 counts 0→75 over _sliderDuration seconds after
            // the delay.
            DOTween.To(() => _percent, value => _updatePercent(value), rate, _sliderDuration)
                .SetEase(_easeType)
                .SetDelay(delay)
                .OnComplete(_completeUpdatePercent);
        }
        else
        {
            _updatePercent(rate);
        }
    }

    private int _updatePercent(int value)
    {
        _percent = value;
        _slider.value = _percent;

        if (_percentTextUpdateEnable)
        {
            _percentText.text = string.Format("{0}%", _percent);
        }

        return _percent;
    }

    private void _completeUpdatePercent()
    {
    }
}
