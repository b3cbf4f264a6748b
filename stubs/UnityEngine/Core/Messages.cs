// Part of the engine stand-in's player loop: finds and calls message methods by name (Awake, Update,
// SendMessage targets, ...) on the runtime class, public or not, declared there or in a base class;
// exceptions from game code are logged to stderr the way Unity logs them and the loop goes on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string), MethodInfo> _cache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The most derived instance method with that name and at most one parameter, or null.</summary>
        internal static MethodInfo Find(Type type, string name)
        {
            MethodInfo found;
            if (_cache.TryGetValue((type, name), out found))
                return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(Declared))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1)
                        continue;
                    if (found == null || m.GetParameters().Length == 0)
                        found = m;
                }
            }
            _cache[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the method if the component has it; a throwing receiver is logged. Returns whether it had one.</summary>
        internal static bool Call(Component target, string name, object arg, out object result)
        {
            result = null;
            var method = Find(target.GetType(), name);
            if (method == null)
                return false;
            object[] args = null;
            var parameters = method.GetParameters();
            if (parameters.Length == 1)
            {
                var p = parameters[0].ParameterType;
                args = new object[] { arg ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
            }
            try
            {
                result = method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": " + e.Message);
            }
            return true;
        }

        internal static bool Call(Component target, string name)
        {
            object ignored;
            return Call(target, name, null, out ignored);
        }

        /// <summary>Calls the named method on every component of the object (disabled ones too).</summary>
        internal static bool Send(GameObject go, string name, object arg, bool hasArg)
        {
            bool any = false;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed)
                    continue;
                object ignored;
                if (Call(c, name, hasArg ? arg : null, out ignored))
                    any = true;
            }
            return any;
        }

        /// <summary>Send to the object and then, depth first, to its active descendants.</summary>
        internal static bool Broadcast(GameObject go, string name, object arg, bool hasArg)
        {
            if (!go.activeInHierarchy)
                return false;
            bool any = Send(go, name, arg, hasArg);
            var t = go.transform;
            var children = new List<Transform>();
            for (int i = 0; i < t.childCount; i++)
                children.Add(t.GetChild(i));
            foreach (var child in children)
            {
                if (Broadcast(child.gameObject, name, arg, hasArg))
                    any = true;
            }
            return any;
        }

        internal static void NoReceiver(string name)
        {
            LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void LogError(string message)
        {
            Console.Error.WriteLine(message);
        }

        /// <summary>Logs an exception from game code as Unity's console shows it.</summary>
        internal static void LogException(Exception e)
        {
            var text = new System.Text.StringBuilder(e.GetType().Name + ": " + e.Message);
            foreach (var line in (e.StackTrace ?? "").Split('\n'))
            {
                if (line.Contains("System.Reflection.") || line.Contains("InvokeStub_"))
                    continue;
                text.Append(Environment.NewLine).Append(line.TrimEnd('\r'));
            }
            Console.Error.WriteLine(text.ToString());
        }

        /// <summary>Runs a callback, logging whatever it throws.</summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }
    }
}
