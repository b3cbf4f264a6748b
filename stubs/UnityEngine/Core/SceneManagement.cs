// Stand-in for UnityEngine.SceneManagement (engine stand-in): Scene, LoadSceneMode and SceneManager.
// Scenes are built by the builders the host registers with PlayerLoop.RegisterScene.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>A loaded scene, known by its name.</summary>
    public struct Scene
    {
        private readonly string _name;

        internal Scene(string name)
        {
            _name = name;
        }

        public string name
        {
            get { return _name ?? ""; }
        }
    }

    public enum LoadSceneMode
    {
        Single = 0,
    }

    /// <summary>Scene loading and the scene events.</summary>
    public class SceneManager
    {
        internal static Scene activeScene = new Scene("");
        internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();

        /// <summary>Raised after a scene is built and its objects awake, before their Start.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Raised after the old scene's objects are destroyed.</summary>
        public static event UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        /// <summary>
        /// Starts loading the scene. It is switched in at the end of the frame in which
        /// allowSceneActivation is (or becomes) true.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation(sceneName);
            pendingLoads.Add(operation);
            return operation;
        }

        internal static void RaiseUnloaded(Scene scene)
        {
            if (sceneUnloaded == null)
                return;
            foreach (UnityAction<Scene> handler in sceneUnloaded.GetInvocationList())
                Messages.Guard(() => handler(scene));
        }

        internal static void RaiseLoaded(Scene scene)
        {
            if (sceneLoaded == null)
                return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                Messages.Guard(() => handler(scene, LoadSceneMode.Single));
        }
    }
}
