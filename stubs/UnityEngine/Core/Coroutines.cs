// Part of the engine stand-in's player loop: runs coroutines and resumes each one when what it
// yielded is over (null, WaitForSeconds, WaitForFixedUpdate, custom yield instructions).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();

        /// <summary>Starts the routine and runs it to its first yield.</summary>
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            _running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in _running)
            {
                if (ReferenceEquals(c.owner, owner))
                    c.done = true;
            }
            _running.RemoveAll(c => c.done);
        }

        /// <summary>After each physics step: resumes the routines waiting for WaitForFixedUpdate.</summary>
        internal static void ResumeFixed()
        {
            foreach (var c in _running.ToArray())
            {
                if (!c.done && c.waitingOn is WaitForFixedUpdate)
                    Step(c);
            }
            _running.RemoveAll(c => c.done);
        }

        /// <summary>Once per frame after Update: resumes the routines whose wait is over.</summary>
        internal static void ResumeFrame()
        {
            foreach (var c in _running.ToArray())
            {
                if (!c.done && !(c.waitingOn is WaitForFixedUpdate) && c.yieldFrame < Time.frame && IsOver(c))
                    Step(c);
            }
            _running.RemoveAll(c => c.done);
        }

        private static bool IsOver(Coroutine c)
        {
            var wait = c.waitingOn;
            if (wait is WaitForSeconds)
                return Time.scaledTime >= c.resumeAt;
            if (wait is CustomYieldInstruction)
                return !((CustomYieldInstruction)wait).keepWaiting;
            return true;
        }

        /// <summary>Runs the routine to its next yield and records what it waits on.</summary>
        private static void Step(Coroutine c)
        {
            if (c.owner == null)
            {
                c.done = true;
                return;
            }
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (System.Exception e)
            {
                Messages.LogException(e);
                more = false;
            }
            if (!more || c.done)
            {
                c.done = true;
                return;
            }
            var yielded = c.routine.Current;
            c.yieldFrame = Time.frame;
            c.waitingOn = yielded;
            if (yielded is WaitForSeconds)
                c.resumeAt = Time.scaledTime + ((WaitForSeconds)yielded).seconds;
        }
    }
}
