// Stand-ins for the UnityEngine rendering types only the app uses (the Unity engine is not available here): a trail's points
// and a render texture's size kept as data; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat { None = 0, R8G8B8A8_UNorm = 8, R32G32B32A32_UInt = 57, D32_SFloat = 95 }
}

namespace UnityEngine
{
    public partial class TrailRenderer : Renderer
    {
        private readonly List<Vector3> positions = new List<Vector3>();

        public int positionCount => positions.Count;
        public void AddPosition(Vector3 position) => positions.Add(position);
        public void Clear() => positions.Clear();
    }

    public partial class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, GraphicsFormat colorFormat, GraphicsFormat depthStencilFormat) { this.width = width; this.height = height; }

        public static RenderTexture active { get; set; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height, depthBuffer);
        public static void ReleaseTemporary(RenderTexture temp) { }
        public bool Create() => true;
        public void Release() { }
    }
}
