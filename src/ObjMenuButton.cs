/*
 * Animates and enables one menu button. StartAnimation plays either an icon fade-and-scale
 * sequence with the sub-text animation, or only the main-text animation, each after the delay the
 * menu passes in, and reports which one ran so the menu can advance the matching delay. SetEnable
 * toggles clicking together with the visibility of the icon image and both texts. OnDisable turns
 * the button off and resets the text animations, so the next enable starts fresh. Start adds an
 * optional shiny reflection at a random speed, copies the icon sprite to its shadow and may
 * replace the sub-text with a subscription label.
 */
#pragma warning disable 0414 //  The field is assigned but its value is never used

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TextFx;
using TMPro;

public class ObjMenuButton : MonoBehaviour
{
    [SerializeField]
    private GameObject _icon;
    [SerializeField]
    private GameObject _subText;
    
    [SerializeField]
    private Image _iconImageObj = null;

    [SerializeField]
    private Image _iconShadowObj = null;
    [Space(10)]
    public TextFxTextMeshProUGUI _mainTextMeshObj = null;
    public TextFxTextMeshProUGUI _subTextMeshObj = null;
    public TextMeshProUGUI _mainTextMeshShadowObj = null;
    public TextMeshProUGUI _subTextMeshShadowObj = null;

    [SerializeField]
    private _2dxFX_AL_Shiny_Reflect _shinyReflect;

    [SerializeField]
    private bool _subscriptionLabelSwitch = false;

    [SerializeField, Space(10)]
    private float _iconAnimFadeDuration = 1.5f;
    [SerializeField]
    private Ease _iconAnimFadeEaseType = Ease.InQuad;
    [SerializeField]
    private float _iconAnimScaleDuration = 1.5f;
    [SerializeField]
    private float _iconAnimScaleValue = 2.0f;
    [SerializeField]
    private Ease _iconAnimScaleEaseType = Ease.OutQuad;

    [SerializeField]
    private float _shinyReflectSpeedMin = 0.5f;
    [SerializeField]
    private float _shinyReflectSpeedMax = 1.5f;
    [SerializeField]
    private string _subscriptionLabelText = string.Empty;

    /// <summary>
    /// The sequence is built once and kept alive (auto-kill is off), so later StartAnimation calls
    /// restart it instead of creating new tweens.
    /// </summary>
    private Sequence _iconAnimSequence;
    private Button _button;

    public Button Button
	{
		get
		{
			// Unity's boolean check repeats the lookup only while no Button has been found.
			if (!_button)
			{
				_button = GetComponent<Button>();
			}
			return _button;
		}
	}

    private void Start()
    {
        if (null == _button)
        {
            _button = GetComponent<Button>();
        }

        if (_shinyReflect && !CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            // Each button draws a random speed between the min and max, so the reflections do not
            // move in step.
            var speed = Random.Range(_shinyReflectSpeedMin, _shinyReflectSpeedMax);
            _shinyReflect.gameObject.SetActive(true);
            _shinyReflect.AnimationSpeedReduction = speed;

            float delay = Random.Range(0.05f, 0.1f);
            // The resize runs by name through Invoke after a random delay of 0.05 to 0.1 s, rather
            // than inside Start.
            Invoke("_resizeShinyReflect", delay);
        }

        // The shadow copies the icon's sprite only when the icon object is active.
        if (_icon && _icon.activeSelf && _iconShadowObj)
        {
            _iconShadowObj.sprite = _iconImageObj.sprite;
        }

        // When the switch is on and LoadTrialSubscription returns false, both the sub-text and its
        // shadow show _subscriptionLabelText.
        if (_subscriptionLabelSwitch && !CtrlSaveData.GetInstance().LoadTrialSubscription())
        {
            _subTextMeshObj.text = _subscriptionLabelText;
            _subTextMeshShadowObj.text = _subscriptionLabelText;
        }
    }

    private void _resetAnimation()
    {
        if (_subTextMeshObj && null != _subTextMeshObj.AnimationManager)
        {
            _subTextMeshObj.AnimationManager.ResetAnimation();
        }

        if (_mainTextMeshObj && null != _mainTextMeshObj.AnimationManager)
        {
            _mainTextMeshObj.AnimationManager.ResetAnimation();
        }
    }

    private void OnDisable()
    {
        _resetAnimation();
        SetEnable(false);
    }
    
    private void OnEnable()
    {
        _resetAnimation();
    }

    private void _resizeShinyReflect()
    {
        var rt = GetComponent<RectTransform>();

        var scale = _shinyReflect.gameObject.transform.localScale;
        float _resizeRect = 0.74f;

        // The reflection's scale comes from the button's size, not from its current scale. For
        // example, a 400 x 100 button gives a scale of 296 x 74.
        scale.x = rt.sizeDelta.x * _resizeRect;
        scale.y = rt.sizeDelta.y * _resizeRect;

        _shinyReflect.gameObject.transform.localScale = scale;
    }

    public void SetButtonText(string text)
    {
        _subTextMeshObj.text = text;
        _subTextMeshShadowObj.text = text;
    }

    /// <summary>
    /// Returns true for any button with an icon, or with a text that has an animation manager. The
    /// menu skips animating buttons for which this is false.
    /// </summary>
    public bool IsAnimationEnable()
    {
        if (_icon)
        {
            return true;
        }

        if (null != _subTextMeshObj && null != _subTextMeshObj.AnimationManager)
        {
            return true;
        }

        if (null != _mainTextMeshObj && null != _mainTextMeshObj.AnimationManager)
        {
            return true;
        }
        return false;
    }

    public bool StartAnimation(float iconDelay, float subTextDelay, float mainTextDelay)
    {
        // In simple visual level nothing plays, but true is still returned, so the menu advances
        // the icon and sub-text delays.
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            return true;
        }

		bool isIconAnim = false;
		if (_icon && _icon.activeSelf)
		{
			isIconAnim = true;
		}

		if (isIconAnim)
        {
			if (null != _iconAnimSequence)
			{
				// Restart(true) replays the stored sequence with the delays it was built with, so
				// the iconDelay passed on this call does not affect it.
				_iconAnimSequence.Restart(true);
			}
			else
			{
				_iconAnimSequence = _createIconAnim(_icon, iconDelay);
				_iconAnimSequence.Play();
			}

			// Each text animation is reset before playing, so it starts from its first frame after
			// the given delay.
			if (_subTextMeshObj)
			{
				_subTextMeshObj.AnimationManager.ResetAnimation();
				_subTextMeshObj.AnimationManager.PlayAnimation(subTextDelay, 0);
			}
        }
		else
		{
			if (_mainTextMeshObj)
			{
				_mainTextMeshObj.AnimationManager.ResetAnimation();
				_mainTextMeshObj.AnimationManager.PlayAnimation(mainTextDelay, 0);
			}
		}
        return isIconAnim;
    }

    private Sequence _createIconAnim(GameObject iconObj, float iconDelay)
    {
        var seq = DOTween.Sequence();

		Tweener tween;
		float fadeTargetValue = 0.0f;

		// fade
		{
			var image = iconObj.GetComponent<Image>();

			// From() runs the fade from alpha 0 up to the image's current alpha. The duration also
			// grows with iconDelay; for example, a delay of 0.2 gives a 0.2 s wait and then a 1.7
			// s fade.
			tween = image.DOFade(fadeTargetValue, _iconAnimFadeDuration + iconDelay)
				.OnStart(() => {
					var mColor = image.color;
					mColor.a = 0.0f;
					image.color = mColor;
				})
				.SetEase(_iconAnimFadeEaseType)
				.SetDelay(iconDelay)
				.SetAutoKill(false)
				.From(false);
			seq.Append (tween);
		}

		// scale
		{
			// The scale likewise runs from _iconAnimScaleValue (2 by default) down to the icon's
			// current scale. It is joined to the sequence, so it runs alongside the fade.
			tween = iconObj.transform.DOScale(_iconAnimScaleValue, _iconAnimScaleDuration + iconDelay)
				.SetEase(_iconAnimScaleEaseType)
				.SetDelay(iconDelay)
				.SetAutoKill(false)
				.From (false);
			seq.Join (tween);
		}

		seq.SetAutoKill(false);
		return seq;
    }

    public void SetEnable(bool enable)
    {
		// Each property is written only when it differs from the requested state.
		if (Button.interactable != enable)
		{
            Button.interactable = enable;
		}

        if (null != _iconImageObj)
		{
            if (_iconImageObj.enabled != enable)
            {
                _iconImageObj.enabled = enable;
            }
		}

        if (_mainTextMeshObj && _mainTextMeshObj.enabled != enable)
		{
            _mainTextMeshObj.enabled = enable;
		}

        if (_subTextMeshObj && _subTextMeshObj.enabled != enable)
		{
            _subTextMeshObj.enabled = enable;
		}
	}

    public bool IsEnable()
    {
        // Reads the cached _button directly, so Start or the Button property must have run first.
        return _button.interactable;
    }
}
