// Stand-in for UnityEngine.MonoBehaviour (engine stand-in): the base of game scripts, with coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
    /// <summary>Base class of game scripts: the engine calls their message methods by name.</summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Starts the routine: it runs now up to its first yield, then resumes as the loop goes.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Messages.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        /// <summary>Stops every coroutine this behaviour started.</summary>
        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        /// <summary>Calls the named method on this instance after <paramref name="time"/> seconds of scaled time (never inside this call).</summary>
        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time);
        }

        /// <summary>Cancels every pending Invoke of the named method on this instance.</summary>
        public void CancelInvoke(string methodName)
        {
            Engine.CancelInvoke(this, methodName);
        }

        /// <summary>Logs a message, like Debug.Log.</summary>
        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
