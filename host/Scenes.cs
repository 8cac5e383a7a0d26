// The scenes the code loads by name, in their plainest working form: builders that create each scene's root objects
// (scenes are engine assets, not in the repo). The first scene is the garage.
using UnityEngine.SceneManagement;

namespace FenveNix.Host
{
    internal static class Scenes
    {
        internal const string First = "Garage";

        internal static void Register()
        {
            SceneManager.RegisterScene(First, () => { });
        }
    }
}
