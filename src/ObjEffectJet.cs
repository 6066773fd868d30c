/*
 * Plays a jet effect on a word. Entry activates the object, fades the child plane's material alpha
 * in and stretches its Y scale up from 0, and Update keeps the effect at the word's position while
 * a word is set. StopAnim drops the word and fades the alpha back to 0, and Finish hides the
 * object when that fade completes. Entry, both StopAnim overloads and Finish return at once when
 * the simple visual level is active.
 */
using UnityEngine;
using DG.Tweening;

public class ObjEffectJet : MonoBehaviour
{
    private Material _animTargetMaterial;

    private Tweener _fadeTween;
    private Tweener _scaleTween;

    private const string MaterialParamNameAlpha = "_StrengthAlpha";

    [SerializeField]
    private float _alphaTo = 1f;
    [SerializeField]
    private float _fadeInDuration = 0.2f;
    [SerializeField]
    private Ease _fadeInEase = Ease.InQuad;
    [SerializeField]
    private float _fadeOutDuration = 0.4f;
    [SerializeField]
    private Ease _fadeOutEase = Ease.InQuad;
    [SerializeField]
    private float _scaleDuration = 0.5f;
    [SerializeField]
    private Ease _scaleEase = Ease.InQuad;
    [SerializeField]
    private float _scaleTo = 10f;

    [SerializeField]
    private Vector3 _defaultScale;

    private ObjWordJp _objWordJp;

    /// <summary>
    /// Looked up on first use from the child named PlaneEffectJet; Renderer.material gives that
    /// renderer its own material instance, so the alpha tweens change only this jet.
    /// </summary>
    public Material AnimTargetMaterial
    {
        get
        {
            if (null != _animTargetMaterial)
            {
                return _animTargetMaterial;
            }

            // The child must exist, because Find returns null for a missing child and reading
            // .gameObject on it throws.
            GameObject targetObjChild = transform.Find("PlaneEffectJet").gameObject;
            MeshRenderer targetMesh = targetObjChild.GetComponent<MeshRenderer>();
            _animTargetMaterial = targetMesh.material;
            return _animTargetMaterial;
        }
    }

    public void Entry(ObjWordJp objWordJp)
    {
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            return;
        }

        gameObject.SetActive(true);

        _objWordJp = objWordJp;

        // Restoring the default scale first means the Y stretch below always keeps _defaultScale's
        // X and Z, even after an earlier scale tween was cut off.
        this.transform.localScale = _defaultScale;

        // Kill(false) drops the old tweens without firing a pending OnComplete, so a fade-out
        // started by StopAnim cannot call Finish and hide the object after this new Entry.
        if (null != _fadeTween)
        {
            _fadeTween.Kill(false);
        }

        if (null != _scaleTween)
        {
            _scaleTween.Kill(false);
        }

        _fadeTween = null;
        _scaleTween = null;

        // アルファ
        _setAlpha(0f);
        // Alpha is forced to 0 so the fade-in always starts from invisible; with the inspector
        // defaults it goes from 0 to 1 over 0.2 s.
        _fadeTween = AnimTargetMaterial
            .DOFloat(_alphaTo, MaterialParamNameAlpha, _fadeInDuration)
            .SetEase(_fadeInEase);

        // スケール
        Vector3 tmpScale = this.transform.localScale;
        // Y is set to 0 and then tweened to _scaleTo, from 0 to 10 over 0.5 s with the defaults,
        // while X and Z keep their default values.
        tmpScale.y = 0;
        this.transform.localScale = tmpScale;
        _scaleTween = this.transform.DOScaleY(_scaleTo, _scaleDuration)
            .SetEase(_scaleEase);
    }

    public void StopAnim()
    {
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            return;
        }

        // Uses the inspector fade-out time, which is 0.4 s by default.
        StopAnim(_fadeOutDuration);
    }

    /// <summary>
    /// 長押し変動の場合で閉じるタイミングを変える場合が存在するのでPublicに変更
    /// </summary>
    /// <param name="fadeOutDuration"></param>
    public void StopAnim(float fadeOutDuration)
    {
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            return;
        }

        if (null != _fadeTween)
        {
            _fadeTween.Kill(false);
        }

        if (null != _scaleTween)
        {
            _scaleTween.Kill(false);
        }

        // Clearing the word stops Update from following it, so the jet fades out where it last
        // was.
        _objWordJp = null;

        // The fade starts from whatever alpha the cut-off fade-in had reached, and only its
        // completion hides the object.
        _fadeTween = AnimTargetMaterial
            .DOFloat(0f, MaterialParamNameAlpha, fadeOutDuration)
            .SetEase(_fadeOutEase)
            .OnComplete(Finish);
    }

    public void Finish()
    {
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            return;
        }

        // 非表示
        this.gameObject.SetActive(false);
    }

    void Update()
    {
        // Unity's bool test is false for both null and a destroyed word object, so a word removed
        // mid-effect ends the follow without an error.
        if (_objWordJp)
        {
            transform.position = _objWordJp.transform.position;
        }
    }

    private void _setAlpha(float alpha)
    {
        AnimTargetMaterial.SetFloat(MaterialParamNameAlpha, alpha);
    }

    private float _getAlpha()
    {
        return AnimTargetMaterial.GetFloat(MaterialParamNameAlpha);
    }
}
