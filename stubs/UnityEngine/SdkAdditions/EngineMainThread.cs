// Stand-in addition to the Unity engine's player loop (the Unity engine is not available here): a test that made its thread
// the main thread hands it back, so later work on other threads is not sent to a thread that runs no more frames.
namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Undoes InstallMainThread: no thread is the main thread until one is installed again.</summary>
        public static void UninstallMainThread()
        {
            mainThreadId = -1;
            MainThread = null;
        }
    }
}
