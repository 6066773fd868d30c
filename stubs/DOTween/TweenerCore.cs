// Stand-in for DOTween: DG.Tweening.Core (TweenerCore, DOGetter/DOSetter) and the plug-in option types named in tween signatures.
using System;
using DG.Tweening;
using DG.Tweening.Plugins.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T pNewValue);

    public abstract class ABSSequentiable { }

    // A tween that moves a value of type T1 (read and written through getter/setter) towards an end value of type T2.
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal T2 startValue;
        internal T2 endValue;
        internal Func<T1, T2> toValue;          // the target's current value as a start/end value
        internal Func<T2, T2, float, T1> lerp;  // value between start and end at eased time 0..1

        internal TweenerCore(object target, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> toValue, Func<T2, T2, float, T1> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.toValue = toValue;
            this.lerp = lerp;
            TweenManager.Track(this);
        }

        internal override void Startup()
        {
            startValue = toValue(getter());
        }

        internal override void Apply(float easedTime)
        {
            setter(lerp(startValue, endValue, easedTime));
        }

        // From(): the end value becomes the start, the target jumps there now, and the tween goes back to the current value.
        internal override void MakeFrom()
        {
            T2 current = toValue(getter());
            startValue = endValue;
            endValue = current;
            startupDone = true;
            setter(lerp(startValue, endValue, 0f));
        }
    }
}

namespace DG.Tweening.Plugins.Core
{
    public interface IPlugOptions { }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions : IPlugOptions { }
    public struct NoOptions : IPlugOptions { }
    public struct VectorOptions : IPlugOptions { }
    public struct ColorOptions : IPlugOptions { }
    public struct PathOptions : IPlugOptions { }
}
