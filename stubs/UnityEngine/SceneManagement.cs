// Stand-in for the Unity engine (not the real thing): scene loading, which the host fills through a hook.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string active = "";
        static readonly List<KeyValuePair<string, AsyncOperation>> pending = new List<KeyValuePair<string, AsyncOperation>>();

        /// Called with a scene's name once it is loaded (at the start of the next frame): the host creates what the scene holds.
        /// A Single load first destroys every root object that is not kept by DontDestroyOnLoad.
        public static Action<string> HostSceneLoaded;

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add(new KeyValuePair<string, AsyncOperation>(mode == LoadSceneMode.Single ? sceneName : "+" + sceneName, op));
            return op;
        }

        internal static void RunPendingLoads()
        {
            foreach (var load in pending.ToArray())
            {
                pending.Remove(load);
                var name = load.Key;
                if (name.StartsWith("+")) name = name.Substring(1);
                else
                {
                    Engine.UnloadScene();
                    active = name;
                }
                HostSceneLoaded?.Invoke(name);
                load.Value.progress = 1;
                load.Value.isDone = true;
            }
        }
    }
}
