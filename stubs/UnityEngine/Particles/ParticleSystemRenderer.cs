// Stand-in for UnityEngine.ParticleSystemRenderer (the Unity engine is not available here): its settings, meshes and vertex streams as data; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The renderer keeps its settings as plain properties with set starting values, while meshes
    /// and vertex streams sit in private collections that the Get and Set methods copy in and out,
    /// so a caller's array or list is not kept; setting mesh leaves a single entry, or none when it
    /// is null.
    /// </summary>
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }
    public enum ParticleSystemSortMode { None = 0, Distance = 1, OldestInFront = 2, YoungestInFront = 3, Depth = 4 }
    public enum ParticleSystemRenderSpace { View = 0, World = 1, Local = 2, Facing = 3, Velocity = 4 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }
    public enum ParticleSystemVertexStream { Position = 0, Normal = 1, Tangent = 2, Color = 3, UV = 4, UV2 = 5, UV3 = 6, UV4 = 7, AnimBlend = 8, AnimFrame = 9, Center = 10, VertexID = 11, SizeX = 12, SizeXY = 13, SizeXYZ = 14, Rotation = 15, Rotation3D = 16, RotationSpeed = 17, RotationSpeed3D = 18, Velocity = 19, Speed = 20 }

    public sealed partial class ParticleSystemRenderer : Renderer
    {
        private Mesh[] meshes = new Mesh[0];
        private List<ParticleSystemVertexStream> vertexStreams = new List<ParticleSystemVertexStream>
        {
            ParticleSystemVertexStream.Position, ParticleSystemVertexStream.Normal, ParticleSystemVertexStream.Color, ParticleSystemVertexStream.UV
        };

        public ParticleSystemRenderMode renderMode { get; set; }
        public Mesh mesh { get => meshes.Length > 0 ? meshes[0] : null; set => meshes = value ? new[] { value } : new Mesh[0]; }
        public int meshCount => meshes.Length;
        public float cameraVelocityScale { get; set; }
        public float velocityScale { get; set; }
        public float lengthScale { get; set; } = 2f;
        public bool freeformStretching { get; set; }
        public bool rotateWithStretchDirection { get; set; } = true;
        public float normalDirection { get; set; } = 1f;
        public Material trailMaterial { get; set; }
        public ParticleSystemSortMode sortMode { get; set; }
        public float sortingFudge { get; set; }
        public float minParticleSize { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public ParticleSystemRenderSpace alignment { get; set; }
        public Vector3 flip { get; set; }
        public bool allowRoll { get; set; } = true;
        public Vector3 pivot { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
        public float shadowBias { get; set; }
        public int activeVertexStreamsCount => vertexStreams.Count;

        public int GetMeshes(Mesh[] target)
        {
            int n = System.Math.Min(target.Length, meshes.Length);
            System.Array.Copy(meshes, target, n);
            return n;
        }

        public void SetMeshes(Mesh[] source) => meshes = (Mesh[])source.Clone();
        public void SetMeshes(Mesh[] source, int size) => meshes = source[..size];
        public void GetActiveVertexStreams(List<ParticleSystemVertexStream> streams) { streams.Clear(); streams.AddRange(vertexStreams); }
        public void SetActiveVertexStreams(List<ParticleSystemVertexStream> streams) => vertexStreams = new List<ParticleSystemVertexStream>(streams);
    }
}
