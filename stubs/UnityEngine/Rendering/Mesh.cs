// Stand-in for UnityEngine.Mesh, MeshFilter and the renderers (the Unity engine is not available here): mesh data and material slots in memory; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A mesh holds one index array per submesh, which triangles joins in order, and a renderer
    /// keeps its material slots in an array that materials swaps for marked copies once per slot.
    /// </summary>
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public sealed partial class Mesh : Object
    {
        private readonly List<int[]> submeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public Bounds bounds { get; set; }
        public int vertexCount => vertices.Length;

        public int subMeshCount
        {
            get => submeshes.Count;
            set
            {
                while (submeshes.Count < value) submeshes.Add(new int[0]);
                if (submeshes.Count > value) submeshes.RemoveRange(value, submeshes.Count - value);
            }
        }

        public int[] triangles
        {
            get => submeshes.SelectMany(s => s).ToArray();
            set { subMeshCount = 1; submeshes[0] = (int[])value.Clone(); }
        }

        public int[] GetTriangles(int submesh) => (int[])submeshes[submesh].Clone();
        public void SetTriangles(int[] tris, int submesh) => submeshes[submesh] = (int[])tris.Clone();
        public void SetTriangles(List<int> tris, int submesh) => SetTriangles(tris.ToArray(), submesh);
        public int[] GetIndices(int submesh) => GetTriangles(submesh);
        /// <summary>
        /// The topology is ignored and the indices are stored like triangles, while Unity keeps
        /// each submesh's topology.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) => SetTriangles(indices, submesh);
        public void SetVertices(List<Vector3> v) => vertices = v.ToArray();
        public void SetNormals(List<Vector3> n) => normals = n.ToArray();
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else uv2 = uvs.ToArray(); }

        public void Clear()
        {
            vertices = new Vector3[0]; normals = new Vector3[0]; tangents = new Vector4[0]; uv = new Vector2[0]; uv2 = new Vector2[0];
            colors = new Color[0]; boneWeights = new BoneWeight[0]; bindposes = new Matrix4x4[0];
            submeshes.Clear(); submeshes.Add(new int[0]);
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            foreach (int[] tris in submeshes)
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    Vector3 face = Vector3.Cross(vertices[tris[i + 1]] - vertices[tris[i]], vertices[tris[i + 2]] - vertices[tris[i]]);
                    n[tris[i]] += face; n[tris[i + 1]] += face; n[tris[i + 2]] += face;
                }
            normals = n.Select(v => v.normalized).ToArray();
        }

        /// <summary>
        /// Tangents come out as zero vectors, where Unity works them out from normals and UVs.
        /// </summary>
        public void RecalculateTangents() { tangents = new Vector4[vertices.Length]; }
        public void Optimize() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
    }

    public partial struct BoneWeight
    {
        public float weight0, weight1, weight2, weight3;
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
    }

    public sealed partial class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Reading mesh gives the shared mesh itself, where Unity makes and assigns a copy on first
        /// read.
        /// </summary>
        public Mesh mesh
        {
            get => sharedMesh;
            set => sharedMesh = value;
        }
    }

    public partial class Renderer : Component
    {
        private Material[] materialSlots = new Material[0];
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unity means seen by some camera; here only enabled and active are checked.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public bool staticShadowCaster { get; set; }
        public int sortingOrder { get; set; }
        // The world box aligned to the axes around the drawn mesh (its position alone when it has none).
        public Bounds bounds => GetComponent<MeshFilter>()?.sharedMesh is Mesh mesh ? Collider.WorldBounds(transform, mesh.bounds) : new Bounds(transform.position, Vector3.zero);

        public Material[] sharedMaterials { get => (Material[])materialSlots.Clone(); set => materialSlots = (Material[])(value ?? new Material[0]).Clone(); }
        public Material sharedMaterial
        {
            get => materialSlots.Length > 0 ? materialSlots[0] : null;
            set { if (materialSlots.Length == 0) materialSlots = new Material[1]; materialSlots[0] = value; }
        }

        // As in Unity, reading material(s) gives this renderer its own copies.
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < materialSlots.Length; i++)
                    if (materialSlots[i] != null && !materialSlots[i].isInstance) materialSlots[i] = new Material(materialSlots[i]) { isInstance = true, name = materialSlots[i].name + " (Instance)" };
                return (Material[])materialSlots.Clone();
            }
            set => sharedMaterials = value;
        }

        public Material material
        {
            get => materials.FirstOrDefault();
            set => sharedMaterial = value;
        }

        public void GetSharedMaterials(List<Material> m) { m.Clear(); m.AddRange(materialSlots); }
    }

    public sealed partial class MeshRenderer : Renderer { }

    public sealed partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        /// <summary>
        /// The shared mesh is copied unposed, where Unity applies the bones.
        /// </summary>
        public void BakeMesh(Mesh mesh) { mesh.vertices = sharedMesh?.vertices ?? new Vector3[0]; mesh.triangles = sharedMesh?.triangles ?? new int[0]; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum ShaderPropertyType { Color, Vector, Float, Range, Texture, Int }
    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
    public enum RenderQueue { Background = 1000, Geometry = 2000, AlphaTest = 2450, GeometryLast = 2500, Transparent = 3000, Overlay = 4000 }
}
