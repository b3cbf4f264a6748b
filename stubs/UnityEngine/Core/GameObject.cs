// Stand-in for UnityEngine.GameObject (engine stand-in): a named, tagged node that holds components
// (always a Transform first), with activation, component lookup and name-based messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An object in a scene: a Transform plus the components added to it.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool _activeSelf = true;

        /// <summary>Set on the root by DontDestroyOnLoad: the hierarchy survives scene loads.</summary>
        internal bool dontDestroyOnLoad;

        /// <summary>Set by PlayerLoop.MakePrefab: a template kept inactive, out of Find* and out of the loop.</summary>
        internal bool isPrefab;

        public GameObject(string name)
            : this(name, new Type[0])
        {
        }

        /// <summary>Creates the object with the given components; typeof(RectTransform) makes it a UI object.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            AttachTransform(rect ? new RectTransform() : new Transform());
            Engine.Register(this);
            if (components != null)
            {
                foreach (var type in components)
                {
                    if (type != typeof(RectTransform) && type != typeof(Transform))
                        AddComponent(type);
                }
            }
        }

        /// <summary>Used by Instantiate: an object with the given transform that activates nothing until the clone is built.</summary>
        internal GameObject(Transform transform, string name)
        {
            this.name = name;
            AttachTransform(transform);
            Engine.Register(this);
        }

        private void AttachTransform(Transform t)
        {
            t.gameObject = this;
            components.Add(t);
            transform = t;
        }

        public Transform transform { get; private set; }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        /// <summary>True when this object and all its parents are active.</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed)
                    return false;
                for (var t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject._activeSelf)
                        return false;
                }
                return true;
            }
        }

        /// <summary>True when this object is a prefab template or part of one.</summary>
        internal bool inPrefab
        {
            get { return transform.root.gameObject.isPrefab; }
        }

        /// <summary>Activates or deactivates the object; components get Awake/OnEnable or OnDisable.</summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value || destroyed)
                return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            Engine.HierarchyActiveChanged(this, wasActive);
        }

        /// <summary>Sets the active flag without waking or stopping anything (used while a clone is built).</summary>
        internal void SetActiveSelfRaw(bool value)
        {
            _activeSelf = value;
        }

        /// <summary>Adds a component; Awake and OnEnable run now when the object is active, Start before its first Update.</summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                ToRectTransform();
                return transform;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy)
                Engine.Activate(component);
            return component;
        }

        /// <summary>Swaps the plain Transform for a RectTransform with the same pose, parent and children.</summary>
        private void ToRectTransform()
        {
            if (transform is RectTransform)
                return;
            var old = transform;
            var rect = new RectTransform();
            rect.gameObject = this;
            rect.CopyPoseFrom(old);
            components[components.IndexOf(old)] = rect;
            transform = rect;
            rect.TakeHierarchyFrom(old);
            old.destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T && !c.destroyed)
                    return (T)(object)c;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (var c in components)
            {
                if (c is T && !c.destroyed)
                    result.Add((T)(object)c);
            }
            return result.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>Components of type T on this object and its descendants, depth first; inactive objects only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            CollectInChildren(transform, includeInactive, result);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> result)
        {
            var go = t.gameObject;
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (var c in go.components)
            {
                if (c is T && !c.destroyed)
                    result.Add((T)(object)c);
            }
            for (int i = 0; i < t.childCount; i++)
                CollectInChildren(t.GetChild(i), includeInactive, result);
        }

        /// <summary>An active scene object with the tag, or null.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.SceneObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        /// <summary>Calls the named method on every component of this object; logs an error when none has it.</summary>
        public void SendMessage(string methodName)
        {
            if (!Messages.Send(this, methodName, null, false))
                Messages.NoReceiver(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            if (!Messages.Send(this, methodName, value, true))
                Messages.NoReceiver(methodName);
        }

        /// <summary>
        /// Engine-side dispatch (physics, visibility): calls the named method (0 or 1 parameter) on every
        /// component, even disabled ones, without logging when none has it.
        /// </summary>
        internal bool Dispatch(string method, object arg)
        {
            return Messages.Send(this, method, arg, arg != null);
        }
    }
}
