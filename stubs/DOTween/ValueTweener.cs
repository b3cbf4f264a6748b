// Stand-in for DOTween's TweenerCore: a tweener over one value read and written through a getter and setter.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>Tweens a value from the getter's value at start-up to an end value.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> interpolate;
        readonly T endValue;
        T startValue;
        bool started;

        internal ValueTweener(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> interpolate)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.interpolate = interpolate;
        }

        internal override void Apply(float easedProgress)
        {
            if (!started)
            {
                // Like DOTween, the start value is read when the tween starts (after its delay).
                startValue = getter();
                started = true;
            }
            setter(interpolate(startValue, endValue, easedProgress));
        }
    }
}
