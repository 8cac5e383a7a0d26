using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENObjects
{
    /// <summary>
    /// Keeps a list entry in view: when it is selected (by controller or keyboard navigation), the
    /// scroll rect moves to its place in the list.
    /// </summary>
    public class TALDERENScrollElementFocus : MonoBehaviour, ISelectHandler
    {
        internal ScrollRect ScrollRect { get; set; }

        public void OnSelect(BaseEventData eventData)
        {
            if (!ScrollRect)
            {
                return;
            }

            var count = transform.parent.childCount;
            ScrollRect.verticalNormalizedPosition = count <= 1 ? 1f : 1f - (float)transform.GetSiblingIndex() / (count - 1);
        }
    }
}
