// The engine stand-in's player loop (what the Unity player does each frame), driven by the host:
// scene builders, scene loading, frames, prefab templates and a reset for tests.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>How the host drives the engine: register scene builders, load scenes, run frames.</summary>
    public static class PlayerLoop
    {
        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        private static double _fixedAccumulator;

        /// <summary>Raised once per frame after Update and coroutines, before LateUpdate.</summary>
        public static event Action OnUpdate;

        /// <summary>Registers the builder that creates a scene's objects; "*" is used for names without their own builder.</summary>
        public static void RegisterScene(string name, Action build)
        {
            _builders[name] = build;
        }

        /// <summary>
        /// Loads a scene now: destroys the objects not kept by DontDestroyOnLoad, raises sceneUnloaded,
        /// makes the scene active, runs its builder (every object is built before any Awake), raises sceneLoaded.
        /// </summary>
        public static void LoadScene(string name)
        {
            Action build;
            if (!_builders.TryGetValue(name, out build) && !_builders.TryGetValue("*", out build))
            {
                Messages.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            var old = SceneManager.activeScene;
            Engine.DestroyScene();
            if (old.name.Length > 0)
                SceneManager.RaiseUnloaded(old);
            var scene = new Scene(name);
            SceneManager.activeScene = scene;
            Engine.BuildDeferred(build);
            SceneManager.RaiseLoaded(scene);
        }

        /// <summary>Turns a built GameObject into a template: inactive, parentless, outside Find* and scene unloads.</summary>
        public static void MakePrefab(GameObject go)
        {
            go.transform.parent = null;
            go.SetActive(false);
            go.isPrefab = true;
        }

        /// <summary>Runs <paramref name="n"/> frames of 1/60 s.</summary>
        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                Frame();
        }

        /// <summary>
        /// One frame: pending Starts, fixed steps (FixedUpdate, physics, WaitForFixedUpdate), Update,
        /// coroutines, Invoke timers, OnUpdate, LateUpdate, visibility, end-of-frame destroys and scene activation.
        /// </summary>
        public static void Frame(float dt = 1f / 60f)
        {
            Time.frame++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTimeTotal += dt;
            float scaled = dt * Time.timeScale;
            Time.deltaTime = scaled;
            Time.scaledTime += scaled;

            Engine.RunStarts();

            _fixedAccumulator += scaled;
            while (_fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Engine.RunUpdate("FixedUpdate");
                Messages.Guard(() => Physics2DWorld.Step(Time.fixedDeltaTime));
                Coroutines.ResumeFixed();
                Time.deltaTime = scaled;
            }

            Engine.RunUpdate("Update");
            Coroutines.ResumeFrame();
            Engine.RunInvokes();
            RaiseOnUpdate();
            Engine.RunUpdate("LateUpdate");
            Messages.Guard(Physics2DWorld.AfterFrame);
            Engine.RunDestroys();
            ActivateScenes();
        }

        private static void RaiseOnUpdate()
        {
            if (OnUpdate == null)
                return;
            foreach (Action handler in OnUpdate.GetInvocationList())
                Messages.Guard(handler);
        }

        /// <summary>Loads the scenes whose AsyncOperation allows activation.</summary>
        private static void ActivateScenes()
        {
            foreach (var operation in SceneManager.pendingLoads.ToArray())
            {
                if (!operation.allowSceneActivation)
                    continue;
                SceneManager.pendingLoads.Remove(operation);
                LoadScene(operation.sceneName);
            }
        }

        /// <summary>
        /// A clean engine for tests: destroys every object but the DontDestroyOnLoad ones (prefabs too),
        /// forgets builders and pending loads, and puts Time back to 0 with timeScale 1.
        /// Handlers subscribed to the scene events and OnUpdate stay (static constructors add them once per process).
        /// </summary>
        public static void Reset()
        {
            Engine.Clear();
            _builders.Clear();
            SceneManager.pendingLoads.Clear();
            SceneManager.activeScene = new Scene("");
            _fixedAccumulator = 0;
            Time.Reset();
        }
    }
}
