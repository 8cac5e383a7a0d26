// Stand-in for UnityEngine.Collision (the Unity engine is not available here): physics is not simulated, so collisions are
// only what a caller builds.
namespace UnityEngine
{
    public partial class Collision
    {
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }
}
