// Stand-in for the UnityEngine screen members the app uses (the Unity engine is not available here): the mode and refresh
// rate are kept as data.
namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public static partial class Screen
    {
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;

        public static void SetResolution(int width, int height, FullScreenMode mode, int preferredRefreshRate)
        {
            SetResolution(width, height, mode != FullScreenMode.Windowed);
            fullScreenMode = mode;
        }
    }
}
