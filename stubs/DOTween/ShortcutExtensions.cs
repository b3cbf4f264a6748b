// Stand-in for DOTween's DG.Tweening.ShortcutExtensions: shortcut tweens on Transform, and DOKill.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Shortcut tweens on transforms, and killing the tweens of an object.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Moves to endValue in numJumps arcs of jumpPower height; the sequence's target is the transform.
        /// </summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var sequence = DOTween.Sequence();
            sequence.target = target;
            var start = endValue;
            var started = false;
            var arcDuration = duration / numJumps;
            for (var i = 0; i < numJumps; i++)
            {
                var jump = i;
                var arc = new ValueTweener<float>(target, () => 0f, p =>
                {
                    if (!started)
                    {
                        start = target.position;
                        started = true;
                    }
                    var pos = Interpolate.Vec3(start, endValue, (jump + p) / numJumps);
                    pos.y += jumpPower * 4f * p * (1f - p);
                    target.position = pos;
                }, 1f, arcDuration, Interpolate.Float);
                arc.ease = Ease.Linear;
                sequence.Insert(sequence.duration, arc);
            }
            return sequence;
        }

        /// <summary>Tweens position to endValue.</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.position,
                v => target.position = v, endValue, duration, Interpolate.Vec3);
        }

        /// <summary>Tweens position.x to endValue.</summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.position.x, x =>
            {
                var p = target.position;
                target.position = new Vector3(x, p.y, p.z);
            }, endValue, duration, Interpolate.Float);
        }

        /// <summary>Tweens position.y to endValue.</summary>
        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.position.y, y =>
            {
                var p = target.position;
                target.position = new Vector3(p.x, y, p.z);
            }, endValue, duration, Interpolate.Float);
        }

        /// <summary>
        /// Tweens the euler angles to endValue the FastBeyond360 way: straight to the given angles
        /// (so -360 is a full turn).
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return new ValueTweener<Vector3>(target, () => target.eulerAngles,
                v => target.rotation = Quaternion.Euler(v), endValue, duration, Interpolate.Vec3);
        }

        /// <summary>Tweens localScale to (endValue, endValue, endValue).</summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v,
                new Vector3(endValue, endValue, endValue), duration, Interpolate.Vec3);
        }

        /// <summary>
        /// Kills every tween whose target is this object; with complete their end values are applied
        /// (and OnComplete raised) first. Returns how many were killed.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }
    }
}
