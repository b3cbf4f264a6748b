// Stand-in for DOTween's tween manager: keeps the live tweens and advances them once per frame
// on the engine stand-in's PlayerLoop.OnUpdate event.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>The live top-level tweens and their per-frame update.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        /// <summary>
        /// Kept alive across scene loads like DOTween's own "[DOTween]" object; when it is gone the
        /// engine was reset, so stale tweens are dropped and the loop is joined again.
        /// </summary>
        static GameObject host;

        internal static void Add(Tween t)
        {
            EnsureRunning();
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        /// <summary>Kills every top-level tween whose target is the given object; returns how many.</summary>
        internal static int KillTarget(object target, bool complete)
        {
            EnsureRunning();
            var killed = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.isActive && ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    killed++;
                }
            }
            return killed;
        }

        static void EnsureRunning()
        {
            if (host != null)
            {
                return;
            }
            tweens.Clear();
            host = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(host);
            PlayerLoop.OnUpdate -= Update;
            PlayerLoop.OnUpdate += Update;
        }

        static void Update()
        {
            EnsureRunning();
            foreach (var t in tweens.ToArray())
            {
                if (!t.isActive)
                {
                    continue;
                }
                if (t.IsTargetDestroyed())
                {
                    t.Kill(false);
                    continue;
                }
                if (t.isPlaying && t.createdFrame < Time.frame)
                {
                    try
                    {
                        t.Advance(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                    }
                    catch (Exception e)
                    {
                        // Like DOTween's safe mode: a tween whose update throws is killed, the others go on.
                        Debug.Log("DOTween: tween killed after an error in its update: " + e);
                        t.Kill(false);
                    }
                }
            }
        }
    }
}
