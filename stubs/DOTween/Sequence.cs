// Stand-in for DOTween's DG.Tweening.Sequence: nested tweens placed on one timeline
// (Append in series, Join in parallel with the previous one).
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>A timeline of nested tweens played as one tween.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        readonly List<float> startTimes = new List<float>();
        float lastStart;

        internal Sequence() : base(Ease.Linear)
        {
        }

        /// <summary>Nests the tween at the given time of this sequence's timeline.</summary>
        internal void Insert(float atTime, Tween t)
        {
            TweenManager.Remove(t);
            t.sequenceParent = this;
            children.Add(t);
            startTimes.Add(atTime);
            lastStart = atTime;
            var end = atTime + t.FullDuration;
            if (end > duration)
            {
                duration = end;
            }
        }

        /// <summary>Start of the most recently added tween, where Join places the next one.</summary>
        internal float LastStart
        {
            get { return lastStart; }
        }

        internal override void Apply(float easedProgress)
        {
            var time = easedProgress * duration;
            for (var i = 0; i < children.Count; i++)
            {
                children[i].GotoInSequence(time - startTimes[i]);
            }
        }

        internal override void OnLoopRestart()
        {
            foreach (var child in children)
            {
                child.RewindInSequence();
            }
        }

        internal override bool IsTargetDestroyed()
        {
            if (base.IsTargetDestroyed())
            {
                return true;
            }
            foreach (var child in children)
            {
                if (child.IsTargetDestroyed())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
