// Stand-in for UnityEngine.SceneManagement (the Unity engine is not available here): scenes are not engine assets here; the project
// registers a builder under a scene's name that creates its root objects, and loading a scene runs that builder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public partial struct Scene
    {
        internal int handle;
        public string name => SceneManager.NameOf(handle);
        /// <summary>
        /// The order in which the name was first seen here, not the scene's index in Unity's build
        /// settings.
        /// </summary>
        public int buildIndex => handle;
        public bool isLoaded => SceneManager.IsLoaded(handle);
        public bool IsValid() => handle > 0;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return GameObject.All.Where(g => g.transform.parent == null && !g.isAsset && g.sceneValue.handle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object obj) => obj is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static partial class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<string> names = new List<string> { null };
        private static readonly List<int> loaded = new List<int>();
        private static int active;
        private static Scene building;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        /// <summary>Registers the builder that creates the root objects of the scene with that name.</summary>
        public static void RegisterScene(string name, Action build) => builders[name] = build;

        internal static Scene DontDestroyOnLoadScene => new Scene { handle = HandleOf("DontDestroyOnLoad") };

        internal static Scene SceneForNewObjects
        {
            get
            {
                if (building.handle > 0) return building;
                if (active == 0)
                {
                    active = HandleOf("Untitled");
                    loaded.Add(active);
                }
                return new Scene { handle = active };
            }
        }

        private static int HandleOf(string name)
        {
            int i = names.IndexOf(name);
            if (i > 0) return i;
            names.Add(name);
            return names.Count - 1;
        }

        internal static string NameOf(int handle) => handle > 0 && handle < names.Count ? names[handle] : null;
        internal static bool IsLoaded(int handle) => loaded.Contains(handle);

        public static int sceneCount => loaded.Count;
        public static Scene GetSceneAt(int index) => new Scene { handle = loaded[index] };
        public static Scene GetActiveScene() => SceneForNewObjects;
        public static bool SetActiveScene(Scene scene) { if (!scene.isLoaded) return false; active = scene.handle; return true; }

        public static Scene GetSceneByName(string name)
        {
            int i = names.IndexOf(name);
            return i > 0 && loaded.Contains(i) ? new Scene { handle = i } : default;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        /// <summary>
        /// The scene is fully built before this returns, whereas Unity's LoadScene finishes the
        /// load in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(sceneName, out Action build))
                throw new ArgumentException($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            if (mode == LoadSceneMode.Single)
                foreach (int h in loaded.ToArray())
                    if (h != DontDestroyOnLoadScene.handle) Unload(h);
            var scene = new Scene { handle = HandleOf(sceneName) };
            // Loading an already loaded scene additively reuses it here, while Unity loads a
            // second copy.
            if (!loaded.Contains(scene.handle)) loaded.Add(scene.handle);
            building = scene;
            Engine.Suspended++;
            try
            {
                build();
                SerializedFill.Fill(scene.GetRootGameObjects());
            }
            finally { building = default; Engine.Suspended--; }
            if (mode == LoadSceneMode.Single || active == 0) active = scene.handle;
            foreach (GameObject root in scene.GetRootGameObjects()) root.OnCreated();
            sceneLoaded?.Invoke(scene, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            // The whole scene is built before the operation is returned, unlike Unity, which
            // builds it over later frames.
            LoadScene(sceneName, mode);
            // As in Unity, the load completes in a later frame: the scene's objects have started by then.
            Engine.NextFrame(op.Complete);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            Unload(scene.handle);
            var op = new AsyncOperation();
            // Completes at once here, while Unity finishes the unload in a later frame.
            op.Complete();
            return op;
        }

        private static void Unload(int handle)
        {
            var scene = new Scene { handle = handle };
            foreach (GameObject root in scene.GetRootGameObjects()) root.DestroyNow();
            loaded.Remove(handle);
            if (active == handle) active = loaded.FirstOrDefault(h => h != DontDestroyOnLoadScene.handle);
            sceneUnloaded?.Invoke(scene);
        }
    }
}
