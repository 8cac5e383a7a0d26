// Stand-in for the UnityEngine core types the UI code uses (Camera as a type, RectTransformUtility, RectOffset, TextAnchor, ScreenOrientation, LineRenderer, ScreenCapture,
// and Input/Gyroscope members; the Unity engine is not available here).
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public partial class Camera : Behaviour { }

    public partial class RectOffset
    {
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }

    public static partial class RectTransformUtility
    {
        // Without a camera (an overlay canvas) world space is screen space.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x, worldPoint.y);
    }

    public partial class Gyroscope
    {
        public Vector3 userAcceleration => Vector3.zero;
    }

    public static partial class Input
    {
        public static bool GetKey(string name) => System.Enum.TryParse(name, true, out KeyCode key) && GetKey(key);
    }
}

namespace UnityEngine
{
    // A line's points kept as data; nothing is drawn.
    public partial class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPositions(Vector3[] newPositions) => System.Array.Copy(newPositions, positions, System.Math.Min(newPositions.Length, positions.Length));
    }

    public static partial class ScreenCapture
    {
        // Nothing is rendered, so the screenshot is a blank texture of the screen's size.
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height);
    }
}
