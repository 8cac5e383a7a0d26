// Stand-in for UnityEngine.Material and Shader (the Unity engine is not available here): a shader is a name with its property list,
// a material keeps its properties by name; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed partial class Shader : Object
    {
        /// <summary>
        /// Find builds and caches one Shader per name, and PropertyToID hands out list indices that
        /// NameOf turns back into names, so every int-keyed Material call goes through its string
        /// form, and an id not made by PropertyToID throws.
        /// </summary>
        private static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
        private static readonly List<string> ids = new List<string>();
        internal readonly List<(string name, ShaderPropertyType type, float defaultFloat)> properties = new List<(string, ShaderPropertyType, float)>();

        public int renderQueue { get; set; } = (int)RenderQueue.Geometry;

        // Shaders are engine assets: every name is known, with the common properties of a lit shader.
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (known.TryGetValue(name, out Shader s)) return s;
            s = new Shader { name = name };
            s.properties.Add(("_Color", ShaderPropertyType.Color, 0f));
            s.properties.Add(("_MainTex", ShaderPropertyType.Texture, 0f));
            s.properties.Add(("_Glossiness", ShaderPropertyType.Range, 0.5f));
            s.properties.Add(("_Metallic", ShaderPropertyType.Range, 0f));
            s.properties.Add(("_BumpMap", ShaderPropertyType.Texture, 0f));
            s.properties.Add(("_EmissionColor", ShaderPropertyType.Color, 0f));
            return known[name] = s;
        }

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                int i = ids.IndexOf(name);
                if (i >= 0) return i;
                ids.Add(name);
                return ids.Count - 1;
            }
        }

        internal static string NameOf(int id) { lock (ids) return ids[id]; }

        public int GetPropertyCount() => properties.Count;
        public string GetPropertyName(int index) => properties[index].name;
        public ShaderPropertyType GetPropertyType(int index) => properties[index].type;
        public float GetPropertyDefaultFloatValue(int index) => properties[index].defaultFloat;
        public int FindPropertyIndex(string name) => properties.FindIndex(p => p.name == name);
    }

    public partial class Material : Object
    {
        private Shader shaderValue;
        private int? renderQueueValue;
        internal bool isInstance;
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            shaderValue = source.shaderValue;
            renderQueueValue = source.renderQueueValue;
            name = source.name;
            foreach (var kv in source.values) values[kv.Key] = kv.Value;
            keywords.UnionWith(source.keywords);
        }

        public Shader shader
        {
            get => shaderValue;
            set => shaderValue = value;
        }

        public int renderQueue
        {
            // Unity treats -1 as using the shader's queue, but here a set -1 is kept and returned;
            // only a queue that was never set falls back to the shader.
            get => renderQueueValue ?? shaderValue?.renderQueue ?? (int)RenderQueue.Geometry;
            set => renderQueueValue = value;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public string[] shaderKeywords { get => keywords.ToArray(); set { keywords.Clear(); keywords.UnionWith(value ?? new string[0]); } }
        public bool enableInstancing { get; set; }
        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; }

        /// <summary>
        /// Unity asks only the shader, but here any name given a value by a Set call also counts.
        /// </summary>
        public bool HasProperty(string name) => values.ContainsKey(name) || shaderValue != null && shaderValue.FindPropertyIndex(name) >= 0;
        public bool HasProperty(int id) => HasProperty(Shader.NameOf(id));

        private T Get<T>(string name, T fallback) => values.TryGetValue(name, out object v) && v is T t ? t : fallback;

        public void SetColor(string name, Color value) => values[name] = value;
        public void SetColor(int id, Color value) => SetColor(Shader.NameOf(id), value);
        public Color GetColor(string name) => Get(name, name == "_Color" ? Color.white : default(Color));
        public Color GetColor(int id) => GetColor(Shader.NameOf(id));
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetFloat(int id, float value) => SetFloat(Shader.NameOf(id), value);
        public float GetFloat(string name)
        {
            if (values.TryGetValue(name, out object v) && v is float f) return f;
            int i = shaderValue?.FindPropertyIndex(name) ?? -1;
            return i >= 0 ? shaderValue.GetPropertyDefaultFloatValue(i) : 0f;
        }
        public float GetFloat(int id) => GetFloat(Shader.NameOf(id));
        public void SetInt(string name, int value) => SetFloat(name, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetVector(string name, Vector4 value) => values[name] = value;
        public void SetVector(int id, Vector4 value) => SetVector(Shader.NameOf(id), value);
        public Vector4 GetVector(string name) => Get(name, default(Vector4));
        public Vector4 GetVector(int id) => GetVector(Shader.NameOf(id));
        public void SetTexture(string name, Texture value) => values[name] = value;
        public void SetTexture(int id, Texture value) => SetTexture(Shader.NameOf(id), value);
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public Texture GetTexture(int id) => GetTexture(Shader.NameOf(id));
        public void SetTextureScale(string name, Vector2 value) => values[name + "_ST.scale"] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "_ST.scale", Vector2.one);
        public void SetTextureOffset(string name, Vector2 value) => values[name + "_ST.offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST.offset", Vector2.zero);
        /// <summary>
        /// Unity lists every texture property of the shader; here only names holding a texture that
        /// was set, and not null, appear.
        /// </summary>
        public string[] GetTexturePropertyNames() => values.Where(kv => kv.Value is Texture).Select(kv => kv.Key).ToArray();

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
        public void SetOverrideTag(string tag, string value) => values["tag:" + tag] = value;
        public string GetTag(string tag, bool searchFallbacks) => Get<string>("tag:" + tag, "");
    }

    [Flags]
    public enum MaterialGlobalIlluminationFlags { None = 0, RealtimeEmissive = 1, BakedEmissive = 2, EmissiveIsBlack = 4, AnyEmissive = 3 }
}
