/*
 * Stage button in the practice menu, showing an animated text label, a lock icon, star images and
 * a mastery slider. ObjMenuPractice decides the lock state and calls SetEnable, StartLock,
 * SetMasterRate and SetStar. A click either shows a lock notice or asks the practice menu to open
 * the next step for this stage index. Subclasses can override the click and enable handling.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjMenuButtonStage : MonoBehaviour
{
    [SerializeField]
    private int _stageIndex = -1;

    [SerializeField]
    private GameObject _lockIcon;

    [SerializeField]
    private Image[] _imageStars;

    [SerializeField]
    protected TextFx.TextFxTextMeshProUGUI _text;

    [SerializeField]
    private ObjSliderMasterRate _objSlider;

    [SerializeField]
    private Image _buttonImage;

    protected bool _isLock;

    public int StageIndex
    {
        get
        {
            return _stageIndex;
        }
        set
        {
            _stageIndex = value;
        }
    }

    public bool IsLock
    {
        get
        {
            return _isLock;
        }
        set
        {
            _isLock = value;
        }
    }

    protected virtual void Start()
    {
        // Buttons start hidden and empty until the practice menu enables them. Disabling also
        // clears the stars and passes -1 to the slider.
        SetEnable(false);
        SetStar(0);
    }

    public void SetText(string text)
    {
        _text.text = text;
    }

    public virtual void OnClickButton()
    {
        // Clicks are ignored while the practice menu is forcing its option modal open.
        if (ObjMenuPractice.GetInstance().IsForceOpenSelectOption)
        {
            return;
        }
        if (_isLock)
        {
            ObjMsgBoxDefault.GetInstance().OpenMenuStageLockInfo();
        }
        else
        {
            ObjMenuPractice.GetInstance().ChangeNext(_stageIndex);
        }
    }

    public string GetStageLabel()
    {
        // Uses the shared Utility builder, so it is reset first. Both a literal backslash-n and a
        // real newline are stripped, so "Stage\n1" becomes "Stage1".
        Utility.ResetStringBuilder();
        Utility.AppendStringBuilder(_text.text);
        Utility.ReplaceStringBuilder("\\n", string.Empty);
        Utility.ReplaceStringBuilder("\n", string.Empty);
        return Utility.GetStringBuilder();
    }

    public void StartLock(bool isLock)
    {
        if (null == _lockIcon)
        {
            return;
        }
        if (_lockIcon.activeSelf != isLock)
        {
            _lockIcon.SetActive(isLock);
        }
    }

    public void SetMasterRate(int rate, float delay = 0f)
    {
        if (null == _objSlider)
        {
            return;
        }
        bool sliderAnimation = true;
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            sliderAnimation = false;
        }
        _objSlider.SetSlider(rate, delay, sliderAnimation, false);
    }

    public void SetStar(int starNum)
    {
        if (_imageStars == null)
        {
            return;
        }
        // Enables the first starNum images and hides the rest. For example, 2 with three images
        // shows two stars, and zero or a negative value hides them all.
        for (int i = 0; i < _imageStars.Length; i++)
        {
            if (i < starNum)
            {
                _imageStars[i].enabled = true;
            }
            else
            {
                _imageStars[i].enabled = false;
            }
        }
    }

    public virtual void SetEnable(bool enable)
    {
        if (_text)
        {
            _text.enabled = enable;
            if (enable)
            {
                ResetAnimation();
                // Resetting and then playing restarts the text animation after a short delay.
                PlayAnimation(0.01f);
            }
        }
        if (!enable)
        {
            SetStar(0);
            SetMasterRate(-1, 0f);
        }
    }

    public void ResetAnimation()
    {
        if (_text)
        {
            _text.AnimationManager.ResetAnimation();
        }
    }

    public void PlayAnimation(float delay)
    {
        if (_text)
        {
            _text.AnimationManager.PlayAnimation(delay, 0);
        }
    }

    private void OnEnable()
    {
        ResetAnimation();
    }

    private void OnDisable()
    {
        ResetAnimation();
    }
}
