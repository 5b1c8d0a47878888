// Stand-in for the Unity engine's SceneManager (UnityEngine.SceneManagement): loads scenes through builders the player registers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<(string name, LoadSceneMode mode, AsyncOperation operation)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();

        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        // Like Unity, a load takes effect at the start of the next frame.
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { pending.Add((sceneName, mode, null)); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation();
            pending.Add((sceneName, mode, operation));
            return operation;
        }

        internal static void Reset()
        {
            builders.Clear();
            pending.Clear();
        }

        internal static void ProcessPending()
        {
            foreach (var load in pending.ToArray())
            {
                pending.Remove(load);
                Load(load.name, load.mode);
                if (load.operation != null) load.operation.isDone = true;
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(sceneName, out Action build))
            {
                // An unregistered scene is logged here only as a plain message. Unity logs an
                // error saying the scene is not in the build settings.
                Debug.Log("Scene not registered, nothing loaded: " + sceneName);
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (GameObject go in Engine.objects.ToArray())
                    if (!go.engineDestroyed && go.transform.parent == null && !go.dontDestroyOnLoad) Engine.DestroyNow(go);
            build();
            // Unity writes no log line when a scene loads; this message comes only from the stub.
            Debug.Log("Scene loaded: " + sceneName);
        }
    }
}
