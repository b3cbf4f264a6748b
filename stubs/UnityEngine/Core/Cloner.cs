// Part of the engine stand-in: what Object.Instantiate does. The original's whole GameObject
// hierarchy is cloned; serialized fields are copied (public and [SerializeField] fields of game
// scripts; for engine components every field except readonly and internal ones, which hold runtime
// state), references into the original hierarchy are re-pointed
// to the clone, [Serializable] classes, Lists and arrays are copied per clone, and references to
// anything outside (assets, other scene objects, prefabs) are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 10;

        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject;
            if (source == null && original is Component)
                source = ((Component)original).gameObject;
            // Only GameObjects and components can be cloned here; anything else throws
            // NotSupportedException, unlike Unity, which also instantiates other objects such as
            // ScriptableObjects.
            if (source == null)
                throw new NotSupportedException("Instantiate of " + original.GetType().Name + " is not supported by the engine stand-in.");

            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CloneTree(source, map, pairs);
            foreach (var pair in pairs)
                CopyComponent(pair.Key, pair.Value, map);

            root.name = source.name + "(Clone)";
            // A clone of a prefab always starts active, unlike Unity, where the clone keeps the
            // prefab root's own active state.
            root.SetActiveSelfRaw(source.isPrefab || source.activeSelf);
            var t = root.transform;
            if (parent != null)
                parent.AttachChild(t);
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else
            {
                // Without a position, the clone takes the source's world pose even under a new
                // parent, unlike Unity's Instantiate(original, parent), which keeps the source's
                // local pose relative to that parent.
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            Engine.HierarchyActiveChanged(root, false);
            return map[original];
        }

        /// <summary>Clones the object and its children (components created, nothing activated yet).</summary>
        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var sourceTransform = source.transform;
            var transform = (Transform)Activator.CreateInstance(sourceTransform.GetType(), true);
            transform.CopyPoseFrom(sourceTransform);
            var clone = new GameObject(transform, source.name);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.SetActiveSelfRaw(source.activeSelf);
            map[source] = clone;
            map[sourceTransform] = transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            for (int i = 0; i < sourceTransform.childCount; i++)
            {
                var child = CloneTree(sourceTransform.GetChild(i).gameObject, map, pairs);
                transform.AttachChild(child.transform);
            }
            return clone;
        }

        private static void CopyComponent(Component source, Component clone, Dictionary<Object, Object> map)
        {
            var behaviour = source as Behaviour;
            if (behaviour != null)
                ((Behaviour)clone).enabled = behaviour.enabled;
            for (var type = source.GetType(); !IsBookkeeping(type); type = type.BaseType)
                CopyDeclaredFields(type, source, clone, map, 0);
        }

        /// <summary>The engine's own base classes: their state is set up by the clone itself.</summary>
        private static bool IsBookkeeping(Type type)
        {
            return type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component)
                || type == typeof(Object) || type == typeof(Transform) || type == typeof(RectTransform) || type == typeof(object);
        }

        private static void CopyDeclaredFields(Type type, object source, object clone, Dictionary<Object, Object> map, int depth)
        {
            bool engine = type.Assembly == typeof(Object).Assembly;
            foreach (var field in type.GetFields(Declared))
            {
                if (field.IsNotSerialized || field.IsInitOnly || engine && (field.IsAssembly || field.IsFamilyOrAssembly))
                    continue;
                if (!engine && !field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
                    continue;
                object value;
                if (Convert(field.GetValue(source), field.FieldType, map, depth, out value))
                    field.SetValue(clone, value);
            }
        }

        /// <summary>The value the clone gets; false when the field is not serialized and keeps the clone's own initial value.</summary>
        private static bool Convert(object value, Type declared, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = null;
            // A null field that does not hold an engine Object keeps the clone's own initial
            // value, unlike Unity, whose serializer never keeps null in a serializable class
            // field.
            if (value == null)
                return typeof(Object).IsAssignableFrom(declared);
            var obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                result = map.TryGetValue(obj, out mapped) ? mapped : obj;
                return true;
            }
            var type = value.GetType();
            if (type.IsValueType || value is string)
            {
                result = value;
                return true;
            }
            if (depth >= MaxDepth)
                return false;
            if (type.IsArray)
            {
                var array = (Array)value;
                var elementType = type.GetElementType();
                var copy = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element;
                    if (!Convert(array.GetValue(i), elementType, map, depth + 1, out element))
                        return false;
                    copy.SetValue(element, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elementType = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    object element;
                    if (!Convert(item, elementType, map, depth + 1, out element))
                        return false;
                    copy.Add(element);
                }
                result = copy;
                return true;
            }
            bool engineType = type.Assembly == typeof(Object).Assembly;
            bool framework = type.Namespace != null && (type.Namespace == "System" || type.Namespace.StartsWith("System."));
            if (type.IsClass && !framework && (type.IsDefined(typeof(SerializableAttribute), false) || engineType) && !typeof(Delegate).IsAssignableFrom(type))
            {
                var copy = type.GetConstructor(Declared, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    CopyDeclaredFields(t, value, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
