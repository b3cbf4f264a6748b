// Stand-in for DOTween's DG.Tweening.Ease and RotateMode enums, with the ease curves the game uses.
using System;

namespace DG.Tweening
{
    /// <summary>Ease curve of a tween; tweeners default to OutQuad, sequences to Linear.</summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InCubic,
        OutBack
    }

    /// <summary>How DORotate goes from the start to the end angles.</summary>
    public enum RotateMode
    {
        /// <summary>Straight to the given angles, so -360 makes a full turn.</summary>
        FastBeyond360
    }

    /// <summary>Evaluates an Ease on normalized time.</summary>
    internal static class EaseCurves
    {
        const float BackOvershoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f;
                default:
                    throw new ArgumentOutOfRangeException(nameof(ease));
            }
        }
    }
}
