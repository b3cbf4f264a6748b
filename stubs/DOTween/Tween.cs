// Stand-in for DOTween's DG.Tweening.Tween: timing shared by tweeners and sequences
// (delay, loops, ease, callbacks, play state), advanced by the engine stand-in's player loop.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Base of every tween: delay, duration, loops, ease and callbacks.</summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal Ease ease;
        internal AnimationCurve easeCurve;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal bool isIndependentUpdate;
        internal bool isPlaying = true;
        internal bool isActive = true;
        /// <summary>The engine frame the tween was created in; it starts advancing on the next frame.</summary>
        internal int createdFrame = Time.frame;
        /// <summary>The sequence this tween was nested in, or null for a tween the loop updates itself.</summary>
        internal Sequence sequenceParent;

        float elapsedDelay;
        float position;
        int completedLoops;
        bool isComplete;

        internal Tween(Ease defaultEase)
        {
            ease = defaultEase;
            isIndependentUpdate = DOTween.defaultTimeScaleIndependent;
            TweenManager.Add(this);
        }

        /// <summary>Applies the tween's values at the given eased progress of one loop (0 start, 1 end).</summary>
        internal abstract void Apply(float easedProgress);

        /// <summary>Called when a new loop starts (sequences rewind their children's bookkeeping).</summary>
        internal virtual void OnLoopRestart()
        {
        }

        /// <summary>True when the tween's target is a destroyed engine object.</summary>
        internal virtual bool IsTargetDestroyed()
        {
            var obj = target as Object;
            return obj is object && obj == null;
        }

        /// <summary>Delay plus every loop; a tween looping for ever counts one loop.</summary>
        internal float FullDuration
        {
            get { return delay + duration * (loops < 0 ? 1 : loops); }
        }

        float EaseAt(float normalized)
        {
            return easeCurve != null ? easeCurve.Evaluate(normalized) : EaseCurves.Evaluate(ease, normalized);
        }

        void ApplyAt(float loopPosition)
        {
            Apply(EaseAt(duration > 0f ? loopPosition / duration : 1f));
        }

        /// <summary>Advances the tween by dt seconds, raising OnUpdate and, at the end, OnComplete.</summary>
        internal void Advance(float dt)
        {
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                {
                    return;
                }
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }

            var pos = position + dt;
            if (duration <= 0f)
            {
                pos = 0f;
                isComplete = true;
            }
            else
            {
                while (pos >= duration && (loops < 0 || completedLoops + 1 < loops))
                {
                    pos -= duration;
                    completedLoops++;
                    OnLoopRestart();
                }
                if (pos >= duration)
                {
                    pos = duration;
                    isComplete = true;
                }
            }
            position = pos;

            ApplyAt(isComplete ? duration : position);
            onUpdate?.Invoke();
            if (isComplete && isActive)
            {
                onComplete?.Invoke();
                Kill(false);
            }
        }

        /// <summary>Places a nested tween at a time local to its start in the parent sequence.</summary>
        internal void GotoInSequence(float localTime)
        {
            if (localTime < 0f || (isComplete && localTime >= FullDuration))
            {
                return;
            }
            if (localTime < delay)
            {
                return;
            }
            var t = localTime - delay;
            var span = duration * (loops < 0 ? 1 : loops);
            if (t >= span)
            {
                isComplete = true;
                ApplyAt(duration);
                return;
            }
            isComplete = false;
            var loop = duration > 0f ? (int)(t / duration) : 0;
            ApplyAt(t - loop * duration);
        }

        /// <summary>Clears the nested bookkeeping so a restarted parent loop plays this tween again.</summary>
        internal void RewindInSequence()
        {
            isComplete = false;
            OnLoopRestart();
        }

        /// <summary>Stops the tween; with complete it first jumps to the end and raises OnComplete.</summary>
        internal void Kill(bool complete)
        {
            if (!isActive)
            {
                return;
            }
            if (complete)
            {
                isComplete = true;
                ApplyAt(duration);
                isActive = false;
                TweenManager.Remove(this);
                onComplete?.Invoke();
                return;
            }
            isActive = false;
            TweenManager.Remove(this);
        }
    }

    /// <summary>A tween that animates one value from its start to an end value.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener() : base(Ease.OutQuad)
        {
        }
    }
}
