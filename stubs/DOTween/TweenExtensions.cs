// Stand-in for DOTween's DG.Tweening.TweenExtensions: controlling a running tween.
namespace DG.Tweening
{
    /// <summary>Pause, resume and kill a tween.</summary>
    public static class TweenExtensions
    {
        /// <summary>Stops the tween from advancing until Play.</summary>
        public static T Pause<T>(this T t) where T : Tween
        {
            t.isPlaying = false;
            return t;
        }

        /// <summary>Lets a paused tween advance again.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            t.isPlaying = true;
            return t;
        }

        /// <summary>
        /// Kills the tween so it never raises OnComplete; with complete its end values are applied
        /// and OnComplete raised first. Tweens nested in a sequence are controlled by the sequence.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.sequenceParent == null)
            {
                t.Kill(complete);
            }
        }
    }
}
