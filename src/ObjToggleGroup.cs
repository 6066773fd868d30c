/*
 * Animates a selection marker, made of one main image and two trailing copies, across a group of
 * ObjToggle items. FirstSelectToggle places the markers on the chosen item and, after a delay,
 * turns that toggle on. The toggle's handler then calls SetOnToggle, which records the target,
 * starts ChangeToggleTarget and plays a sound. Each marker turns toward the target, waits its own
 * delay and runs a joined DOTween sequence that moves, squashes and fades it. Label and icon
 * colors are faded by ObjToggle through the public Fade methods.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class ObjToggleGroup : MonoBehaviour
{
    [SerializeField]
    private ToggleGroup _toggleGroup;

    [SerializeField]
    private ParticleSystem _particle;

    [SerializeField]
    private Image _markerImage;

    [SerializeField]
    private float _markerImage1Delay = 0.2f;

    [SerializeField]
    private float _markerImage1AlphaRate = 0.5f;

    [SerializeField]
    private Image _markerImage1;

    [SerializeField]
    private float _markerImage2Delay = 0.4f;

    [SerializeField]
    private float _markerImage2AlphaRate = 0.2f;

    [SerializeField]
    private Image _markerImage2;

    [SerializeField]
    private Color _toggleDefautFontColor;

    [SerializeField]
    private Color _toggleActiveFontColor;

    [SerializeField]
    private float _moveDuration = 0.5f;

    [SerializeField]
    private Ease _moveEaseType = Ease.Linear;

    [SerializeField]
    private float _moveScaleYDuration = 0.25f;

    [SerializeField]
    private float _moveScaleYValue = 0.5f;

    [SerializeField]
    private Ease _moveScaleYEaseType = Ease.Linear;

    [SerializeField]
    private float _moveScaleYLatterHalfDuration = 0.05f;

    [SerializeField]
    private float _moveScaleYLatterHalfValue = 1.0f;

    [SerializeField]
    private Ease _moveScaleYLatterHalfEaseType = Ease.OutBounce;

    [SerializeField]
    private float _moveScaleXDuration = 0.2f;

    [SerializeField]
    private float _moveScaleXValue = 1.1f;

    [SerializeField]
    private Ease _moveScaleXEaseType = Ease.Linear;

    [SerializeField]
    private float _moveScaleXLatterHalfDuration = 0.05f;

    [SerializeField]
    private float _moveScaleXLatterHalfValue = 1.0f;

    [SerializeField]
    private Ease _moveScaleXLatterHalfEaseType = Ease.OutBounce;

    [SerializeField]
    private float _fadeDuration = 0.3f;

    [SerializeField]
    private float _fadeValue = 1.0f;

    [SerializeField]
    private Ease _fadeEaseType = Ease.OutBounce;

    [SerializeField]
    private float _textFadeDuration = 0.7f;

    [SerializeField]
    private Ease _textFadeEaseType = Ease.Linear;

    public Color ToggleDefautFontColor
    {
        get { return _toggleDefautFontColor;}
    }

    public Color ToggleActiveFontColor
    {
        get { return _toggleActiveFontColor; }
    }

    /// <summary>
    /// Set by SetOnToggle and read by each marker coroutine. The move target is read after the
    /// marker's delay, so after a quick switch all markers still head to the newest toggle.
    /// </summary>
    private Toggle _onToggle;

    /// <summary>
    /// 最初に選択する要素番号
    /// </summary>
    [SerializeField]
    private int _firstSelectToggleIndex = 0;

    /// <summary>
    /// 最初に選択する要素番号
    /// </summary>
    public int FirstSelectToggleIndex
    {
        get { return _firstSelectToggleIndex; }
        set { _firstSelectToggleIndex = value;}
    }

    /// <summary>
    /// True until the first selection completes, so the random spread of the markers is applied
    /// only once.
    /// </summary>
    private bool _isFirstRun = true;

    void Start()
    {
       
    }
  
    /// <summary>
    /// 指定した要素を選択する(コルーチン)
    /// </summary>
    public void FirstSelectToggle(int index,float delay)
    {
        FirstSelectToggleIndex = index;
        // This also stops marker coroutines still waiting in their delay, not only an earlier
        // selection.
        StopAllCoroutines();
        StartCoroutine(_firstSelectToggle(delay));
    }

    private IEnumerator _firstSelectToggle(float delay)
    {
        // Inactive children are included, so the index counts every ObjToggle in hierarchy order;
        // an index out of range throws here.
        ObjToggle[] toggles = this.transform.GetComponentsInChildren<ObjToggle>(true);
        ObjToggle toggle = toggles[FirstSelectToggleIndex];
        Toggle uiToggle = toggle.gameObject.GetComponent<Toggle>();

        // The item's position is read one frame after the call rather than immediately.
        yield return null;

        // 単語のラインが同じ高さにならないように
        float valueMin = -1;
        float valueMax = 1;

        Vector3 pos = toggle.transform.position;
        if (_isFirstRun)
        {
            // The offsets accumulate. Draws of +0.4, -0.7 and +0.2 place the three markers at
            // +0.4, -0.3 and -0.1, so the copies can drift up to ±2 and ±3.
            pos.x += UnityEngine.Random.Range(valueMin, valueMax);
        }
        _markerImage.transform.position = pos;

        if (_isFirstRun)
        {
            pos.x += UnityEngine.Random.Range(valueMin, valueMax);
        }
        _markerImage1.transform.position = pos;
        if (_isFirstRun)
        {
            pos.x += UnityEngine.Random.Range(valueMin, valueMax);
        }
        _markerImage2.transform.position = pos;

        // 最初の要素までまってから選択状態に
        yield return new WaitForSeconds(delay);
        // Setting isOn raises onValueChanged, which reaches SetOnToggle through the ObjToggle
        // listener once that toggle's Start has run.
        uiToggle.isOn = true;
        _isFirstRun = false;

        yield return null;
    }


    /// <summary>
    /// Empty here; SetOnToggle does all of the work, and a subclass can override either method.
    /// </summary>
    public virtual void SetOffToggle(Toggle toggle, ObjToggle objToggle)
    {

    }

    public virtual void SetOnToggle(Toggle toggle, ObjToggle objToggle)
    {
        _onToggle = toggle;
        ChangeToggleTarget();

        // トグル切り替え音再生
        CtrlSound.GetInstance().PlayToggle(objToggle.Value);
    }

    public void ChangeToggleTarget()
    {
        // The main marker moves at once at full alpha. The copies follow after 0.2 s at half alpha
        // and after 0.4 s at 0.2 alpha by default.
        StartCoroutine(_changeToggleTargetImage(_markerImage, 0, 1.0f));
        StartCoroutine(_changeToggleTargetImage(_markerImage1, _markerImage1Delay, _markerImage1AlphaRate));
        StartCoroutine(_changeToggleTargetImage(_markerImage2, _markerImage2Delay, _markerImage2AlphaRate));
    }

    private  void _changeToggleTargetImageComplete()
    {
        _particle.Play();
    }

    private IEnumerator _changeToggleTargetImage(Image targetImage, float delay, float alphaRate)
    {
        var diff = _onToggle.transform.position - targetImage.transform.position;

        // Angle from the marker to the toggle, in degrees, applied on Z so the image points along
        // its path. For example, a target straight above gives 90°.
        var angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;

        targetImage.transform.rotation = Quaternion.Euler(0, 0, angle);

        yield return new WaitForSeconds(delay);

        Sequence sequence = DOTween.Sequence();

        // Join places every tween at time 0 of the sequence, so they run in parallel. Each
        // marker's move completion calls Play on the shared particle.
        sequence.Join(targetImage.transform.DOMove(_onToggle.transform.position, _moveDuration).SetEase(_moveEaseType).OnComplete(_changeToggleTargetImageComplete));

        sequence.Join(targetImage.transform.DOScaleY(_moveScaleYValue, _moveScaleYDuration).SetEase(_moveScaleYEaseType));
        // Delayed by the first half's duration, so Y shrinks to 0.5 over 0.25 s and then bounces
        // back to 1.0 over 0.05 s; X does the same with its own values.
        sequence.Join(targetImage.transform.DOScaleY(_moveScaleYLatterHalfValue, _moveScaleYLatterHalfDuration).SetDelay(_moveScaleYDuration).SetEase(_moveScaleYLatterHalfEaseType));

        sequence.Join(targetImage.transform.DOScaleX(_moveScaleXValue, _moveScaleXDuration).SetEase(_moveScaleXEaseType));
        sequence.Join(targetImage.transform.DOScaleX(_moveScaleXLatterHalfValue, _moveScaleXLatterHalfDuration).SetDelay(_moveScaleXDuration).SetEase(_moveScaleXLatterHalfEaseType));

        // Alpha snaps to alphaRate in 0.01 s and then fades to _fadeValue × alphaRate. With the
        // default _fadeValue of 1 the second step keeps it at, for example, 0.5 for the first
        // copy.
        sequence.Join(targetImage.DOFade(1.0f * alphaRate, 0.01f).SetEase(Ease.OutQuint));
        sequence.Join(targetImage.DOFade(_fadeValue * alphaRate, _fadeDuration).SetDelay(0.01f).SetEase(_fadeEaseType));
    }

    public void FadeInToggleLabel(TextMeshProUGUI text)
    {
        _fadeToggleLabel(text, _toggleActiveFontColor);
    }

    public void FadeOutToggleLabel(TextMeshProUGUI text)
    {
        _fadeToggleLabel(text, _toggleDefautFontColor);
    }

    private void _fadeToggleLabel(TextMeshProUGUI text, Color targetColor)
    {
        text.DOColor(targetColor, _textFadeDuration).SetEase(_textFadeEaseType);
    }

    public void FadeInImage(Image image)
    {
        // Only activates the image at alpha 0; no tween is started here.
        image.gameObject.SetActive(true);
        Color color = image.color;
        color.a = 0;
        image.color = color;
    }

    public void FadeInToggleImage(Image image)
    {
        // Icons reuse the label colors, duration and ease, so icon and label change together.
        _fadeToggleImage(image, _toggleActiveFontColor);
    }

    public void FadeOutToggleImage(Image image)
    {
        _fadeToggleImage(image, _toggleDefautFontColor);
    }

    private void _fadeToggleImage(Image image, Color targetColor)
    {
        image.DOColor(targetColor, _textFadeDuration).SetEase(_textFadeEaseType);
    }
}
