using System;
using UnityEngine;

namespace LANMERIA.UnityObjects
{
    /// <summary>
    /// Scene object that hands Unity's frame and application messages to plain C# events, so SDK
    /// classes that are not components can run coroutines and follow the app's life cycle.
    /// </summary>
    internal class TALDERENHelper : MonoBehaviour
    {
        internal event Action OnUpdate;
        internal event Action OnAppQuit;
        internal event Action<bool> OnAppPause;
        internal event Action<bool> OnAppFocus;

        private void Update() => OnUpdate?.Invoke();

        private void OnApplicationQuit() => OnAppQuit?.Invoke();

        private void OnApplicationPause(bool paused) => OnAppPause?.Invoke(paused);

        private void OnApplicationFocus(bool focused) => OnAppFocus?.Invoke(focused);
    }
}
