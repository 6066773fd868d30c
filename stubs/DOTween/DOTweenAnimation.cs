// Stand-in for DOTween Pro: the DOTweenAnimation and DOTweenPath components, which build a tween from their inspector fields and play it with the same timing as code tweens.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public enum DOTweenAnimationType { None, Move, LocalMove, Scale, Fade }

    public class DOTweenAnimation : ABSAnimationComponent
    {
        public DOTweenAnimationType animationType;
        public bool isFrom;
        public float endValueFloat;
        public Vector3 endValueV3;

        public void DOPlayForward()
        {
            EnsureTween().PlayForward();
        }

        public void DOPlayBackwards()
        {
            EnsureTween().PlayBackwards();
        }

        public void DORestart(bool fromHere = false)
        {
            // fromHere is ignored in this stub, while DOTween Pro uses it to restart a relative
            // animation from the target's current position.
            EnsureTween().Restart();
        }

        public void DORewind()
        {
            EnsureTween().Rewind();
        }

        protected override Tweener Build()
        {
            Transform t = transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move: return t.DOMove(endValueV3, duration);
                case DOTweenAnimationType.LocalMove:
                    return Values.VectorTween(t, () => t.localPosition, v => t.localPosition = v, endValueV3, duration);
                case DOTweenAnimationType.Scale: return t.DOScale(endValueV3, duration);
                // Fade looks only for a CanvasGroup, then a Graphic; DOTween Pro's component can
                // also fade sprites and other renderers.
                case DOTweenAnimationType.Fade:
                    CanvasGroup group = GetComponent<CanvasGroup>();
                    if (group != null)
                    {
                        Tweener fade = DOTween.To(() => group.alpha, v => group.alpha = v, endValueFloat, duration);
                        fade.target = group;
                        return fade;
                    }
                    Graphic graphic = GetComponent<Graphic>();
                    if (graphic != null) return Values.Alpha(graphic, () => graphic.color, v => graphic.color = v, endValueFloat, duration);
                    break;
            }
            // nothing to animate: the tween still runs its timing
            float clock = 0f;
            Tweener timer = DOTween.To(() => clock, v => clock = v, 1f, duration);
            timer.target = this;
            return timer;
        }

        protected override void Configure(Tweener t)
        {
            base.Configure(t);
            if (isFrom) t.MakeFrom();
        }
    }

    public class DOTweenPath : ABSAnimationComponent
    {
        public List<Vector3> wps = new List<Vector3>();

        public void DOPlay()
        {
            EnsureTween().Play();
        }

        public void DOPause()
        {
            if (tween != null && tween.owner == null) tween.isPlaying = false;
        }

        public void DORestart(bool fromHere = false)
        {
            EnsureTween().Restart();
        }

        public void DORewind()
        {
            EnsureTween().Rewind();
        }

        /// <summary>
        /// This is always a Catmull-Rom path through wps, starting from the current position.
        /// DOTween Pro's DOTweenPath also offers linear and closed paths and orientation settings,
        /// which this stub lacks.
        /// </summary>
        protected override Tweener Build()
        {
            return transform.DOPath(wps.ToArray(), duration, PathType.CatmullRom);
        }

    }
}

namespace DG.Tweening.Core
{
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        public Tween tween;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool autoPlay = true;
        public bool autoKill;

        private void Awake()
        {
            CreateTween();
            if (autoPlay) tween.Play();
        }

        private void OnDestroy()
        {
            if (tween != null) tween.Kill();
        }

        protected abstract Tweener Build();

        protected virtual void Configure(Tweener t)
        {
            t.delay = delay;
            t.ease = easeType;
            t.loops = loops;
            t.loopType = loopType;
            t.autoKill = autoKill;
        }

        // Builds the tween paused; a killed tween is built again when the component is played.
        protected void CreateTween()
        {
            Tweener t = Build();
            Configure(t);
            t.isPlaying = false;
            tween = t;
        }

        protected Tween EnsureTween()
        {
            if (tween == null || !tween.active)
            {
                float scale = tween == null ? 1f : tween.timeScale;
                CreateTween();
                tween.timeScale = scale;
            }
            return tween;
        }
    }
}
