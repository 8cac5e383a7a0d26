// Stand-in for the UnityEngine.Camera members the app uses (the Unity engine is not available here): a perspective camera's
// settings kept as data, its screen rays and screen points computed from its transform; nothing is rendered.
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public partial class Camera
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                    if (go.TryGetComponent(out Camera camera) && camera.isActiveAndEnabled) return camera;
                return null;
            }
        }

        /// <summary>The ray from the camera through a screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            float x = (position.x / Screen.width * 2f - 1f) * tanHalf * aspect;
            float y = (position.y / Screen.height * 2f - 1f) * tanHalf;
            Vector3 direction = transform.TransformDirection(new Vector3(x, y, 1f)).normalized;
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }

        /// <summary>The screen point (pixels, origin bottom left) where a world point shows; z is its depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((local.x / (local.z * tanHalf * aspect) + 1f) * 0.5f * Screen.width, (local.y / (local.z * tanHalf) + 1f) * 0.5f * Screen.height, local.z);
        }

        public void Render() { }
    }
}
