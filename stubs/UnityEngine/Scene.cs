// Stands in for the Unity engine: scenes, loaded from builders the player registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active, pending;
        static AsyncOperation op;

        public static void RegisterScene(string name, Action build) => builders[name] = build;
        public static Scene GetActiveScene() => new Scene { name = active ?? "" };
        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings"); return; }
            pending = sceneName;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            // For a scene that was never registered LoadScene only logs, yet an operation is still
            // returned and nothing ever marks it done; Unity returns null in that case.
            return op = new AsyncOperation { isDone = false };
        }

        // Runs at frame boundaries: destroys what is not kept across loads, then builds the scene.
        internal static void LoadPending()
        {
            if (pending == null) return;
            var name = pending;
            pending = null;
            foreach (var g in EngineLoop.objects.ToArray())
                if (g.transform.parent == null && !g.keep) EngineLoop.DestroyNow(g);
            active = name;
            builders[name]();
            if (op != null) { op.isDone = true; op = null; }
        }
    }
}
