// Stand-in for UnityEngine.SceneManagement: scenes kept by name; a load creates the root objects the host named for that scene (StubHost.SetSceneRoot).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    internal sealed class SceneData
    {
        internal string name;
        internal bool loaded;
        internal bool removed;
    }

    public struct Scene
    {
        private readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data == null ? null : data.name; } }

        public bool isLoaded { get { return data != null && data.loaded && !data.removed; } }

        public bool IsValid() { return data != null && !data.removed; }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            if (data == null) return roots.ToArray();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.transform.parent == null && go.sceneData == data) roots.Add(go);
            }
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        public static Scene GetSceneByName(string name) { return new Scene(SceneRegistry.Find(name)); }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            SceneRegistry.Request(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return SceneRegistry.Request(sceneName, mode);
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene) { return SceneRegistry.Unload(scene.name); }
    }

    internal static class SceneRegistry
    {
        private sealed class Pending
        {
            public SceneData scene;
            public LoadSceneMode mode;
            public AsyncOperation op;
        }

        private static readonly List<SceneData> scenes = new List<SceneData>();
        private static readonly List<Pending> pending = new List<Pending>();
        private static readonly List<AsyncOperation> finishing = new List<AsyncOperation>();
        private static readonly Dictionary<string, List<KeyValuePair<string, Type>>> roots = new Dictionary<string, List<KeyValuePair<string, Type>>>();
        private static SceneData loading;

        internal static void Clear(bool clearRoots)
        {
            foreach (SceneData s in scenes) s.removed = true;
            scenes.Clear();
            pending.Clear();
            finishing.Clear();
            loading = null;
            if (clearRoots) roots.Clear();
        }

        internal static void SetRoot(string sceneName, string objectName, Type component)
        {
            List<KeyValuePair<string, Type>> list;
            if (!roots.TryGetValue(sceneName, out list)) roots[sceneName] = list = new List<KeyValuePair<string, Type>>();
            list.Add(new KeyValuePair<string, Type>(objectName, component));
        }

        internal static SceneData Find(string name)
        {
            foreach (SceneData s in scenes) if (s.name == name) return s;
            return null;
        }

        // The scene being loaded, else the first loaded one (the active scene).
        internal static SceneData SceneForNewObjects()
        {
            if (loading != null) return loading;
            foreach (SceneData s in scenes) if (s.loaded) return s;
            return null;
        }

        // A scene the host loads at once (CreateRoot).
        internal static SceneData LoadNow(string name)
        {
            SceneData s = Find(name);
            if (s != null) return s;
            s = new SceneData { name = name };
            scenes.Add(s);
            Populate(s);
            return s;
        }

        internal static AsyncOperation Request(string name, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            // Any name is accepted here, and the scene then holds only the root objects registered
            // for it with SetRoot. Unity instead refuses a scene that is not in the build
            // settings, logs an error and returns null.
            SceneData s = new SceneData { name = name };
            scenes.Add(s);
            pending.Add(new Pending { scene = s, mode = mode, op = op });
            return op;
        }

        internal static AsyncOperation Unload(string name)
        {
            AsyncOperation op = new AsyncOperation();
            SceneData s = Find(name);
            if (s == null) { Debug.LogError("Scene to unload is invalid"); return null; }
            // Unity refuses to unload the last loaded scene. This stub removes whichever scene is
            // named, even if no scene is left loaded, and passes its root objects to
            // Object.Destroy during this call.
            Remove(s);
            finishing.Add(op);
            return op;
        }

        private static void Remove(SceneData s)
        {
            foreach (GameObject go in new Scene(s).GetRootGameObjects()) Object.Destroy(go);
            s.loaded = false;
            s.removed = true;
            scenes.Remove(s);
        }

        // Start of a frame: last frame's requests complete.
        internal static void ProcessPending()
        {
            foreach (AsyncOperation op in finishing) op.isDone = true;
            finishing.Clear();
            Pending[] batch = pending.ToArray();
            pending.Clear();
            foreach (Pending p in batch)
            {
                if (p.scene.removed) continue;
                if (p.mode == LoadSceneMode.Single)
                {
                    foreach (SceneData other in scenes.ToArray())
                    {
                        if (other != p.scene) Remove(other);
                    }
                }
                Populate(p.scene);
                p.op.isDone = true;
            }
        }

        private static void Populate(SceneData s)
        {
            SceneData previous = loading;
            loading = s;
            try
            {
                List<KeyValuePair<string, Type>> list;
                if (roots.TryGetValue(s.name, out list))
                {
                    foreach (KeyValuePair<string, Type> root in list)
                    {
                        GameObject go = new GameObject(root.Key);
                        if (root.Value != null) go.AddComponent(root.Value);
                    }
                }
            }
            finally
            {
                loading = previous;
            }
            s.loaded = true;
        }
    }
}
