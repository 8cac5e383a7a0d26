// Stand-in for UnityEngine.Canvas and CanvasGroup (the Unity engine is not available here): settings kept as data; nothing is drawn.
namespace UnityEngine
{
    public sealed partial class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public sealed partial class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
