using System;
using System.Reflection;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// What the editor's inspector does for a scene: makes GameObjects and components and fills
    /// their serialized fields, private [SerializeField] ones included.
    /// </summary>
    public static class Build
    {
        /// <summary>A GameObject under parent (or a root); roots start inactive so Awake waits for the fields.</summary>
        public static GameObject Go(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent);
            }
            else
            {
                go.SetActive(false);
            }
            return go;
        }

        /// <summary>Adds a component and fills its fields: Add&lt;Text&gt;(go, t => t.text = "x").</summary>
        public static T Add<T>(GameObject go, Action<T> fill = null) where T : Component
        {
            var c = go.AddComponent<T>();
            fill?.Invoke(c);
            return c;
        }

        /// <summary>Sets a serialized field by name, also a private one declared in a base class.</summary>
        public static void Set(object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var f = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new ArgumentException(target.GetType().Name + " has no field " + field);
        }
    }
}
