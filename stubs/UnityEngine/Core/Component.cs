// Stand-in for UnityEngine.Component (engine stand-in): something attached to a GameObject.
namespace UnityEngine
{
    /// <summary>Base class of everything attached to a GameObject.</summary>
    public class Component : Object
    {
        /// <summary>Lifecycle state kept by the engine.</summary>
        internal bool awoken;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        /// <summary>Calls the named method on every component of this object and its active descendants, now.</summary>
        public void BroadcastMessage(string methodName)
        {
            if (!Messages.Broadcast(gameObject, methodName, null, false))
                Messages.NoReceiver(methodName);
        }

        /// <summary>Calls the named method with the value on every component of this object, now.</summary>
        public void SendMessage(string methodName, object value)
        {
            gameObject.SendMessage(methodName, value);
        }
    }
}
