// Stand-in for UnityEngine.YieldInstruction, Coroutine, CustomYieldInstruction, WaitForSeconds,
// WaitForSecondsRealtime, WaitForFixedUpdate and AsyncOperation (engine stand-in): a coroutine's handle, what a
// coroutine can wait on, and a scene load's handle.
using System.Collections;

namespace UnityEngine
{
    /// <summary>Base of the engine's wait objects.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>Handle of a running coroutine.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;

        /// <summary>What the routine last yielded, and when.</summary>
        internal object waitingOn;
        internal int yieldFrame;
        internal double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    /// <summary>A wait the coroutine keeps yielding to while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>Resumes the coroutine after the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Resumes the coroutine after the given seconds of unscaled time.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;

        public WaitForSecondsRealtime(float time)
        {
            _until = Time.unscaledTime + time;
        }

        public override bool keepWaiting
        {
            get { return Time.unscaledTime < _until; }
        }
    }

    /// <summary>Resumes the coroutine after the next physics step.</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>A background scene load; the scene is switched in once allowSceneActivation is true.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal readonly string sceneName;

        internal AsyncOperation(string sceneName)
        {
            this.sceneName = sceneName;
        }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }
    }
}
