using FenveNix.NFTCommon.Serializers;
using Newtonsoft.Json;
using FenveNix.NFTCommon.Simplifiers;

namespace FenveNix.NFTCommon.Data
{
    /// <summary>
    /// Collider center; the subclasses add the shape.
    /// </summary>
    public class ColliderData : ComponentData
    {
        /// <summary>
        /// Center of the collider
        /// </summary>
        public SimpleVector3 Center { get; set; }
    }

    public class BoxColliderData : ColliderData
    {
        /// <summary>
        /// Size of the collider in x, y and z axis.
        /// </summary>
        public SimpleVector3 Size { get; set; }
    }

    public class SphereColliderData : ColliderData
    {
        /// <summary>
        /// Radius of the sphere collider.
        /// </summary>
        public float Radius { get; set; }
    }

    /// <summary>
    /// Only the mesh name is kept, not the mesh itself.
    /// </summary>
    public class MeshColliderData : ComponentData
    {
        public bool Convex { get; set; }
        public bool IsTrigger { get; set; }

        public string MeshName { get; set; }
    }
}
