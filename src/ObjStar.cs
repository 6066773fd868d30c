/*
 * Animates a star image dropping into place and fading in. For an active star it also plays a
 * sound and shows a falling-particle effect after a further delay. StartAnim reuses one move tween
 * that is never auto-killed, but builds a fresh fade tween on every call. OnDisable stops the
 * pending particle coroutine, rewinds the move and kills the fade, so the next StartAnim begins
 * from the start state.
 */
using DG.Tweening;
using ParticlePlayground;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ObjStar : MonoBehaviour
{
    /// <summary>
    /// 星移動トゥイーン
    /// </summary>
    private Tweener _moveTween = null;

    /// <summary>
    /// 星フェードトゥイーン
    /// </summary>
    private Tweener _fadeTween = null;

    [SerializeField]
    private float _animMoveDuration = 1f;

    [SerializeField]
    private float _animMoveFromPosY = 100f;
    [SerializeField]
    private Ease _animMoveEaseType = Ease.OutBounce;

    [SerializeField]
    private float _animFadeDuration = 1f;
    [SerializeField]
    private Ease _animFadeEaseType = Ease.OutQuad;

    [SerializeField]
    [Header("非アクティブな星の対象フェードα値")]
    private float _animFadeTargetNonActiveAlpha = 0.2f;

    [SerializeField]
    [Header("星落下パーティクル")]
    private PlaygroundParticlesC _particle;
    [SerializeField]
    [Header("星落下パーティクル発生ディレイ")]
    private float _delayParticle = 0.5f;

    [SerializeField]
    private Image _image;

    private IEnumerator _coroutine = null;

    public void StartAnim(float delay, bool active)
    {
        // Stops a particle coroutine still waiting from an earlier call, so a replay does not play
        // the sound twice.
        this.StopAllCoroutines();

        // The particle stays hidden until _entryParticle turns it on again.
        _particle.gameObject.SetActive(false);

        if (null != _moveTween)
        {
            // Restart reuses the delay stored when the tween was built, so a different delay
            // passed on later calls does not affect the move.
            _moveTween.Restart(includeDelay: true);
        }
        else
        {
            // From() makes the star start at local Y = _animMoveFromPosY and travel to the Y it
            // had when the tween was created.
            _moveTween = this.transform
                .DOLocalMoveY(_animMoveFromPosY, _animMoveDuration)
                .From()
                .SetEase(_animMoveEaseType)
                .SetDelay(delay)
                .SetAutoKill(autoKillOnCompletion: false);

            _moveTween.Play();
        }

        float alpha = 1f;
        Color color = _image.color;
        // Alpha is zeroed before the fade is built, so every replay fades in from invisible rather
        // than from the previous value.
        color.a = 0f;
        _image.color = color;
        if (!active)
        {
            // An inactive star only fades up to this dimmed alpha, 0.2 by default.
            alpha = _animFadeTargetNonActiveAlpha;
        }

        if (null != _fadeTween)
        {
            // A replay while enabled drops the earlier fade, which is not auto-killed.
            _fadeTween.Kill(complete: false);
        }
        _fadeTween = _image
            .DOFade(alpha, _animFadeDuration)
            .OnStart(() => { })
            .OnComplete(() => { })
            .SetEase(_animFadeEaseType)
            .SetDelay(delay)
            .SetAutoKill(autoKillOnCompletion: false);

        _fadeTween.Play();

        if (active)
        {
            // The particle waits for the tween delay plus _delayParticle. For example, 0.3 + 0.5
            // starts it 0.8 s after the call, roughly when the star lands.
            _coroutine = this._entryParticle(delay + _delayParticle);
            this.StartCoroutine(_coroutine);
        }
    }


    private IEnumerator _entryParticle(float delay)
    {
        yield return new WaitForSeconds(delay);
        CtrlSound.GetInstance().PlayStar();
        _particle.gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        if (null != _coroutine)
        {
            this.StopCoroutine(_coroutine);
            _coroutine = null;
        }

        if (null != _moveTween)
        {
            // Rewind returns the star to the tween's start state without killing the tween, so
            // StartAnim can Restart it later.
            _moveTween.Rewind(includeDelay: true);
        }

        if (null != _fadeTween)
        {
            _fadeTween.Kill(complete: false);
            _fadeTween = null;
        }
    }
}
