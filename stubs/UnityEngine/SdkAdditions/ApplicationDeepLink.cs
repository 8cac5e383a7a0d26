// Stand-in addition to Unity's Application (the Unity engine is not available here): the deep link the app was opened or
// resumed with; the host calls OpenDeepLink to pass one in.
using System;

namespace UnityEngine
{
    public static partial class Application
    {
        public static event Action<string> deepLinkActivated;

        public static void OpenDeepLink(string url) => deepLinkActivated?.Invoke(url);
    }
}
