// Stand-in for the Unity engine's physics (the Unity engine is not available here): colliders and rigidbodies keep their settings;
// no simulation runs. A raycast hits the active colliders by their world bounds (boxes aligned to the world axes); an overlap finds nothing.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every Raycast overload ends in the Ray form, which takes the nearest of RaycastAll's hits;
    /// RaycastAll filters the colliders it finds by enabled flag, layer mask and the trigger rule
    /// (UseGlobal reads queriesHitTriggers), then Enter clips the ray against each collider's world
    /// box, which WorldBounds builds from the shape's local box.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public Bounds bounds => WorldBounds(transform, localBounds);
        protected virtual Bounds localBounds => default;

        /// <summary>The world box aligned to the axes that holds a local box of a transform.</summary>
        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            var world = new Bounds(t.TransformPoint(local.min), Vector3.zero);
            for (int i = 1; i < 8; i++)
                world.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? local.min.x : local.max.x, (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z)));
            return world;
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        protected override Bounds localBounds => new Bounds(center, size);
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        protected override Bounds localBounds => new Bounds(center, Vector3.one * radius * 2f);
    }

    public partial class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        protected override Bounds localBounds
        {
            get { Vector3 size = Vector3.one * radius * 2f; size[direction] = Mathf.Max(height, radius * 2f); return new Bounds(center, size); }
        }
    }

    public partial class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        protected override Bounds localBounds => sharedMesh != null ? sharedMesh.bounds : default;
    }

    public partial class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        // No simulation: an impulse or a change of velocity shows in velocity, a force does not move anything.
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        /// <summary>
        /// Unity applies no force to a kinematic body and keeps frozen axes still, but here an
        /// impulse or velocity change still adds to velocity when isKinematic or constraints are
        /// set.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (mode == ForceMode.Impulse) velocity += force / mass;
            else if (mode == ForceMode.VelocityChange) velocity += force;
        }
        /// <summary>
        /// The torque is dropped in every mode, where Unity turns the body by it, so
        /// angularVelocity never changes here.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
        /// <summary>
        /// The transform moves at once, where Unity moves the body on the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion r) => transform.rotation = r;
    }

    public partial struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public partial struct LayerMask
    {
        private int mask;
        public int value { get => mask; set => mask = value; }
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int v) => new LayerMask { mask = v };

        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// Only the names in the table are known, so a layer named in a project's settings gives -1
        /// here, where Unity gives its index, and GetMask leaves it out.
        /// </summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public static partial class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public const int DefaultRaycastLayers = -5;

        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Vector3 origin, Vector3 direction) => Raycast(origin, direction, out _);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Raycast(origin, direction, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, float.PositiveInfinity);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = RaycastAll(ray, maxDistance, layerMask, q).OrderBy(h => h.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }

        /// <summary>Every active collider in the mask whose bounds the ray enters within maxDistance (as in Unity, not those it starts inside).</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Object.FindObjectsOfType<Collider>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && (q == QueryTriggerInteraction.Ignore || q == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers)))
                .Select(c => Enter(ray, c))
                .Where(h => h.collider != null && h.distance <= maxDistance).ToArray();

        // Where the ray enters the collider's bounds, by the slab method; none when it starts inside or misses.
        private static RaycastHit Enter(Ray ray, Collider collider)
        {
            Bounds b = collider.bounds;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int nearAxis = 0;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = ray.origin[axis], d = ray.direction[axis], lo = b.min[axis], hi = b.max[axis];
                if (Mathf.Approximately(d, 0f)) { if (o < lo || o > hi) return default; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > near) { near = t1; nearAxis = axis; }
                far = Mathf.Min(far, t2);
            }
            if (near > far || near < 0f) return default;
            var normal = Vector3.zero;
            normal[nearAxis] = ray.direction[nearAxis] > 0f ? -1f : 1f;
            return new RaycastHit { collider = collider, distance = near, point = ray.GetPoint(near), normal = normal };
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => new Collider[0];
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => new Collider[0];
    }
}
