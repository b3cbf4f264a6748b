// Stand-in for UnityEngine.Object (engine stand-in): the base of every engine object, with Unity's
// fake-null comparison, Destroy, DontDestroyOnLoad, Instantiate and FindObject(s)OfType.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base class of everything the engine keeps: GameObjects, components and assets.</summary>
    public class Object
    {
        private static int _nextId;

        private readonly int _instanceId = ++_nextId;
        private string _name = "";

        /// <summary>Set once the object is destroyed; it then compares equal to null.</summary>
        internal bool destroyed;

        /// <summary>The object's name; a component shares its GameObject's name.</summary>
        public string name
        {
            get
            {
                var component = this as Component;
                return component != null && !ReferenceEquals(component.gameObject, null) ? component.gameObject.name : _name;
            }
            set
            {
                var component = this as Component;
                if (component != null && !ReferenceEquals(component.gameObject, null))
                    component.gameObject.name = value;
                else
                    _name = value;
            }
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        /// <summary>Unity's null check: a destroyed object equals null.</summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.destroyed;
            bool yNull = ReferenceEquals(y, null) || y.destroyed;
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        /// <summary>Destroys the object at the end of the frame (a GameObject with its children, or one component).</summary>
        public static void Destroy(Object obj)
        {
            if (obj == null)
                return;
            Engine.ScheduleDestroy(obj);
        }

        /// <summary>Keeps the root of the target's hierarchy alive across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component)
                go = ((Component)target).gameObject;
            if (go == null)
                return;
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        /// <summary>Clones the object; a component or GameObject is cloned with its whole hierarchy.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        }

        /// <summary>Clones the object under <paramref name="parent"/> at the given world position and rotation.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, true, position, rotation);
        }

        /// <summary>The first object of type T on an active scene GameObject, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var found in Engine.FindSceneObjects<T>())
                return found;
            return null;
        }

        /// <summary>Every object of type T on active scene GameObjects (never prefabs).</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return new List<T>(Engine.FindSceneObjects<T>()).ToArray();
        }
    }
}
