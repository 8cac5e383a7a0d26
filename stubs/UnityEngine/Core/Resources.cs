// Stand-in for UnityEngine.Resources (the Unity engine is not available here): prefabs and other assets come from builders the
// project registers under their path; files come from the project's Assets/Resources folder (text, bytes, images, JSON data assets).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        private readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Engine.CallMessage(so, "Awake");
            Engine.CallMessage(so, "OnEnable");
            return so;
        }
    }

    public static partial class Resources
    {
        private static readonly Dictionary<string, Func<Object>> builders = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers the builder of the asset (a prefab's plainest working form) found at that Resources path.</summary>
        public static void Register(string path, Func<Object> build) => builders[path] = build;

        public static string Folder => Path.Combine(Application.dataPath, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out Object cached) && cached) return cached;
            Object asset = Build(path, type);
            if (asset != null) cache[key] = asset;
            return asset;
        }

        private static Object Build(string path, Type type)
        {
            if (builders.TryGetValue(path, out Func<Object> build))
            {
                Engine.BuildingAssets++;
                try
                {
                    Object built = build();
                    if (built != null && !type.IsInstanceOfType(built) && built is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                    return type.IsInstanceOfType(built) ? built : null;
                }
                finally { Engine.BuildingAssets--; }
            }
            string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            if (file == null) return null;
            string name = Path.GetFileName(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                var so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                so.name = name;
                return so;
            }
            if (type == typeof(Texture2D) || type == typeof(Sprite))
            {
                var tex = new Texture2D(2, 2) { name = name };
                tex.LoadImage(File.ReadAllBytes(file));
                return type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : (Object)tex;
            }
            if (type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file)) { name = name };
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            string dir = Path.Combine(Folder, path);
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir))
                    if (Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f))) is T t) found.Add(t);
            foreach (string p in builders.Keys.Where(k => k.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase)))
                if (Load<T>(p) is T t && !found.Contains(t)) found.Add(t);
            return found.ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            cache.Values.OfType<T>().Concat(Object.FindObjectsOfType<T>(true)).Distinct().ToArray();
    }
}
