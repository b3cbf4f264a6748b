// Stand-in for DOTween's static DG.Tweening.DOTween class: creates sequences and generic tweens.
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>Entry point for sequences and generic tweens.</summary>
    public class DOTween
    {
        /// <summary>When true, tweens created from now on run on unscaled time.</summary>
        public static bool defaultTimeScaleIndependent;

        /// <summary>A new empty sequence.</summary>
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>Tweens a float read by getter and written by setter to endValue.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(null, getter, setter, endValue, duration, Interpolate.Float);
        }
    }
}
