/*
 * Base class for menu screens. Open updates the navigation buttons and background, Close undoes
 * the background and stops the button animation, and StartAnimButtons staggers the entry animation
 * of the ObjMenuButton children under _buttonRoot. The stagger works by passing running delays by
 * reference into _startAnimButton, which advances them after each button so that later buttons
 * start later. In simple visual level the buttons are just enabled, with no animation.
 */
using System.Collections;
using UnityEngine;

public class ObjMenuBase : MonoBehaviour
{
    [SerializeField]
    protected GameObject _buttonRoot;
    [SerializeField]
    protected float _buttonAnimIconStartDelay;
    [SerializeField]
    protected float _buttonAnimMainTextStartDelay;
    [SerializeField]
    protected bool _isNativeAd;
    [SerializeField]
    protected bool _isNativeBigAd;
    [SerializeField]
    protected bool _isBackButton;
    [SerializeField]
    protected bool _isMenuButton;
    [SerializeField]
    protected bool _isExitButton;

    [SerializeField]
    protected float _buttonAnimIconAddDelay = 0.1f;
    [SerializeField]
    protected float _buttonAnimMainTextAddDelay = 0.1f;
    [SerializeField]
    protected float _buttonAnimSubTextAddDelay = 0.2f;
    [SerializeField]
    protected float _buttonAnimSubTextStartDelay = 0.5f;

    [SerializeField]
    private int _buttonAnimLimitNum = -1;

    [SerializeField, Header("背景アニメーション画像のインデックス")]
    private int _bgIndex = -1;

    /// <summary>
    /// Holds the running button-animation coroutine. It is cleared when the coroutine finishes and
    /// stopped by Close.
    /// </summary>
    private IEnumerator _coroutineButtonInit;

    public GameObject ButtonRoot
    {
        get
        {
            return _buttonRoot;
        }
    }

    public virtual void Open()
    {
        // Menus other than the navigation menu itself set which of the back, menu and exit buttons
        // the navigation shows.
        if(ObjMenuNavigation.GetInstance () != this)
        {
            ObjMenuNavigation.GetInstance().SwitchMenuOrBackButton(
                _isBackButton,
                _isMenuButton,
                _isExitButton);
        }

        // A negative _bgIndex means this menu sets no background. Simple visual level also skips
        // SetBg, but Close still calls CloseBg for any index of 0 or more.
        if (!CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel() &&
            -1 < _bgIndex)
        {
            CtrlScaleBgImage.GetInstance().SetBg(_bgIndex);
        }
    }

    protected virtual void OnEnable()
    {
        if (!CtrlModal.GetInstance().ActiveModal)
        {
            if (_isNativeAd)
            {
            }

            if (_isNativeBigAd)
            {
            }
        }
    }

    public virtual void Close()
    {
        if (-1 < _bgIndex)
        {
            CtrlScaleBgImage.GetInstance().CloseBg();
        }

        if (null != _coroutineButtonInit)
        {
            StopCoroutine(_coroutineButtonInit);
            _coroutineButtonInit = null;
        }
    }

    public void SwitchMenuOrBackButton()
    {
    }

    public virtual void ChangePrev()
	{
	}

	public void StartAnimButtons()
	{
		_coroutineButtonInit = StartAnimButtonsCoroutine();
		StartCoroutine(_coroutineButtonInit);
	}

	public IEnumerator StartAnimButtonsCoroutine()
	{
		float iconDelay    = _buttonAnimIconStartDelay;
		// The sub-text delay starts 0.1 s later than the serialized start; for example, 0.5
		// becomes 0.6.
		float subTextDelay = _buttonAnimSubTextStartDelay + 0.1f;
		float mainTextDelay= _buttonAnimMainTextStartDelay;

		if (null == _buttonRoot)
		{
			yield break;
		}

		// Only active children are collected, and the same array is reused after the frame yield
		// below.
		var children = _buttonRoot.GetComponentsInChildren<ObjMenuButton>(false);

        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            foreach (var button in children)
            {
                button.SetEnable(true);
            }
            _coroutineButtonInit = null;
            yield break;
        }

		// All buttons are disabled first and one frame passes, so none is clickable or visible
		// before its turn comes.
		foreach (var button in children)
		{
			button.SetEnable(false);
		}

		yield return null;
		
		int limitCtr = 0;

		foreach (var button in children)
		{
			// Buttons that are switched off, or that sit under an inactive parent, are skipped and
			// stay disabled.
			if (!button.gameObject.activeSelf)
			{
				continue;
			}
			else if (!button.gameObject.activeInHierarchy)
			{
                continue;
            }

			// ボタンアニメ活性化
			button.SetEnable(true);

			// The ref arguments carry the growing delays from one button to the next. For example,
			// with an icon start of 0 and an add of 0.1, the first three icon buttons wait 0, 0.1
			// and 0.2 s.
			_startAnimButton(button, ref limitCtr, ref iconDelay, ref subTextDelay, ref mainTextDelay);

			// A frame is yielded after every fifth animated button. Because limitCtr grows only
			// for animated buttons, a non-animated button reached while the count is 0, 5, 10 and
			// so on also yields a frame.
			if (0 == limitCtr % 5)
			{
                yield return null;
            }
		}

		_coroutineButtonInit = null;
		yield return null;
	}

	protected void _startAnimButton(ObjMenuButton button, ref int limitCtr, ref float iconDelay, ref float subTextDelay, ref float mainTextDelay)
	{
		if (!button.IsAnimationEnable ())
		{
			return;
		}

        Debug.Log("ObjMenuButton name: " + button.gameObject.name);

        // Icon buttons advance the icon and sub-text delays, while text-only buttons advance the
        // main-text delay, so each kind staggers on its own.
        bool isIconAnim = button.StartAnimation(iconDelay, subTextDelay, mainTextDelay);
		if (isIconAnim)
		{
			iconDelay    += _buttonAnimIconAddDelay;
			subTextDelay += _buttonAnimSubTextAddDelay;
		}
		else
		{
			mainTextDelay+= _buttonAnimMainTextAddDelay;
		}
		limitCtr++;
	}

	protected void ResetEnable(bool enable)
	{
		var buttons = _buttonRoot.GetComponentsInChildren<ObjMenuButton>(false);
		foreach (var button in buttons)
		{
			button.SetEnable(enable);
            Debug.Log("button: "+button.name);
        }
	}
}
