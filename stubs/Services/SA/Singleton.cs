// Stand-in for SA.Common.Pattern.Singleton<T> (Android Native plugin): the shared instance of a
// service, created on first use on its own GameObject that survives scene loads.
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;
        private static bool _isDestroyed;

        /// <summary>The shared instance; the first read (or a read after it was destroyed) creates it.</summary>
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                    _isDestroyed = false;
                }
                return _instance;
            }
        }

        /// <summary>True once the shared instance has been destroyed (until a new one is created).</summary>
        public static bool IsDestroyed
        {
            get { return _isDestroyed; }
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
            {
                _isDestroyed = true;
            }
        }
    }
}
