// Stand-in for UnityEngine.UI layout and scrolling (layout groups, LayoutRebuilder, ScrollRect; the Unity engine is not available here): settings kept as data; no layout is computed.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract partial class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
    }

    public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
    }

    public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public partial class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public int constraintCount { get; set; } = 2;
    }

    public partial class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing here, while Unity recomputes sizes and positions under the root at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    public partial class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        [Serializable] public partial class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content { get; set; }
        /// <summary>
        /// Only stored here: the content does not move, as it would in Unity.
        /// </summary>
        public float verticalNormalizedPosition { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
    }
}
