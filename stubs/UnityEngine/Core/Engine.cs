// Part of the engine stand-in's player loop: the registry of live GameObjects and the component
// lifecycle (Awake, OnEnable, Start, the update messages, OnDisable, OnDestroy), Invoke timers and
// end-of-frame destruction.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Engine
    {
        /// <summary>Every live GameObject, in creation order.</summary>
        internal static readonly List<GameObject> objects = new List<GameObject>();

        private static readonly List<Behaviour> _pendingStarts = new List<Behaviour>();
        private static readonly List<Object> _pendingDestroy = new List<Object>();
        private static readonly List<PendingInvoke> _invokes = new List<PendingInvoke>();

        /// <summary>While a scene builder runs, activation waits so that every object is built before any Awake.</summary>
        private static List<Component> _deferred;

        private sealed class PendingInvoke
        {
            internal MonoBehaviour target;
            internal string method;
            internal double due;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        /// <summary>Active GameObjects in scenes (not prefabs), in creation order.</summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.destroyed && go.activeInHierarchy && !go.inPrefab)
                    yield return go;
            }
        }

        internal static IEnumerable<T> FindSceneObjects<T>() where T : Object
        {
            foreach (var go in SceneObjects())
            {
                if (go is T)
                    yield return (T)(Object)go;
                foreach (var c in go.components.ToArray())
                {
                    if (c is T && !c.destroyed)
                        yield return (T)(Object)c;
                }
            }
        }

        // ---- activation ----

        /// <summary>After an object's active state or parent changed: wakes or puts to sleep the components below it.</summary>
        internal static void HierarchyActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (isActive == wasActive)
                return;
            foreach (var c in Subtree(go))
            {
                if (isActive)
                    Activate(c);
                else
                    Deactivate(c);
            }
        }

        /// <summary>Components of the object and of its descendants whose own active flag is set, parents first.</summary>
        private static List<Component> Subtree(GameObject go)
        {
            var result = new List<Component>();
            CollectSubtree(go.transform, result);
            return result;
        }

        private static void CollectSubtree(Transform t, List<Component> result)
        {
            result.AddRange(t.gameObject.components);
            for (int i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i);
                if (child.gameObject.activeSelf)
                    CollectSubtree(child, result);
            }
        }

        /// <summary>The component's object became active: Awake once, then OnEnable if enabled.</summary>
        internal static void Activate(Component c)
        {
            if (_deferred != null)
            {
                _deferred.Add(c);
                return;
            }
            if (c.destroyed || !c.gameObject.activeInHierarchy)
                return;
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Call(c, "Awake");
                if (c.destroyed || !c.gameObject.activeInHierarchy)
                    return;
            }
            var b = c as Behaviour;
            if (b != null && b.enabled)
                Enable(b);
        }

        /// <summary>Calls OnEnable and queues Start if it has not run.</summary>
        internal static void Enable(Behaviour b)
        {
            if (b.onEnabled)
                return;
            b.onEnabled = true;
            if (!b.started && !_pendingStarts.Contains(b))
                _pendingStarts.Add(b);
            Messages.Call(b, "OnEnable");
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.onEnabled)
                return;
            b.onEnabled = false;
            Messages.Call(b, "OnDisable");
        }

        /// <summary>The component's object became inactive: OnDisable, and its coroutines stop.</summary>
        private static void Deactivate(Component c)
        {
            var b = c as Behaviour;
            if (b == null)
                return;
            Disable(b);
            var mb = b as MonoBehaviour;
            if (mb != null)
                Coroutines.StopAll(mb);
        }

        /// <summary>Runs <paramref name="build"/> with activation held, then wakes what it made (Awake and OnEnable per object, in order).</summary>
        internal static void BuildDeferred(System.Action build)
        {
            bool outer = _deferred == null;
            if (outer)
                _deferred = new List<Component>();
            try
            {
                build();
            }
            finally
            {
                if (outer)
                {
                    var held = _deferred;
                    _deferred = null;
                    foreach (var c in held)
                        Activate(c);
                }
            }
        }

        // ---- frame phases ----

        /// <summary>Start on every behaviour that became active and has not started (IEnumerator Start runs as a coroutine).</summary>
        internal static void RunStarts()
        {
            var batch = _pendingStarts.ToArray();
            _pendingStarts.Clear();
            foreach (var b in batch)
            {
                if (b.started || !b.isActiveAndEnabled)
                    continue;
                b.started = true;
                object result;
                Messages.Call(b, "Start", null, out result);
                var routine = result as IEnumerator;
                var mb = b as MonoBehaviour;
                if (routine != null && mb != null && mb.isActiveAndEnabled)
                    Coroutines.Start(mb, routine);
            }
        }

        /// <summary>Calls the update message on every started, active and enabled behaviour.</summary>
        internal static void RunUpdate(string message)
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                foreach (var c in go.components.ToArray())
                {
                    var b = c as Behaviour;
                    if (b != null && b.started && b.isActiveAndEnabled && Messages.Find(b.GetType(), message) != null)
                        Messages.Call(b, message);
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            _invokes.Add(new PendingInvoke { target = target, method = method, due = Time.scaledTime + delay });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            _invokes.RemoveAll(i => ReferenceEquals(i.target, target) && i.method == method);
        }

        /// <summary>Calls every Invoke whose scaled time has come, earliest first.</summary>
        internal static void RunInvokes()
        {
            var due = _invokes.FindAll(i => Time.scaledTime >= i.due);
            if (due.Count == 0)
                return;
            _invokes.RemoveAll(i => due.Contains(i));
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (var i in due)
            {
                if (i.target == null || !i.target.gameObject.activeInHierarchy)
                    continue;
                if (Messages.Find(i.target.GetType(), i.method) == null)
                    Messages.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                else
                    Messages.Call(i.target, i.method);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj)
        {
            if (!_pendingDestroy.Contains(obj))
                _pendingDestroy.Add(obj);
        }

        /// <summary>End of frame: destroys what Destroy was called on.</summary>
        internal static void RunDestroys()
        {
            var batch = _pendingDestroy.ToArray();
            _pendingDestroy.Clear();
            foreach (var obj in batch)
                DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            var go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            var c = obj as Component;
            if (c == null)
            {
                obj.destroyed = true;
                return;
            }
            if (c is Transform)
                return;
            DestroyComponent(c, c.gameObject.activeInHierarchy);
            c.gameObject.components.Remove(c);
        }

        private static void DestroyGameObject(GameObject go)
        {
            bool active = go.activeInHierarchy;
            var all = new List<GameObject>();
            CollectObjects(go.transform, all);
            foreach (var each in all)
            {
                bool eachActive = active && each.activeInHierarchy;
                foreach (var c in each.components.ToArray())
                    DestroyComponent(c, eachActive);
            }
            go.transform.Detach();
            foreach (var each in all)
            {
                each.destroyed = true;
                objects.Remove(each);
            }
        }

        private static void CollectObjects(Transform t, List<GameObject> result)
        {
            result.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++)
                CollectObjects(t.GetChild(i), result);
        }

        /// <summary>OnDisable (if it was enabled) and OnDestroy (if it had woken), then the component is dead.</summary>
        private static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed)
                return;
            var b = c as Behaviour;
            if (b != null && active)
                Disable(b);
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                Coroutines.StopAll(mb);
                _invokes.RemoveAll(i => ReferenceEquals(i.target, mb));
            }
            if (c.awoken)
                Messages.Call(c, "OnDestroy");
            c.destroyed = true;
        }

        /// <summary>Destroys the objects of the unloaded scene (not DontDestroyOnLoad ones, not prefabs).</summary>
        internal static void DestroyScene()
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad && !go.isPrefab)
                    DestroyGameObject(go);
            }
        }

        /// <summary>
        /// Destroys every object but the DontDestroyOnLoad ones, which live as long as the statics that
        /// made them, and forgets the pending scene work (PlayerLoop.Reset).
        /// </summary>
        internal static void Clear()
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad)
                    DestroyGameObject(go);
            }
            _pendingStarts.RemoveAll(b => b.destroyed);
            _pendingDestroy.Clear();
            _deferred = null;
        }
    }
}
