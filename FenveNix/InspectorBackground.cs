/*
 * Tracks whether the pointer is over this UI element, setting isHover on enter and clearing it on
 * exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InspectorBackground : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool isHover;

    public void OnPointerEnter(PointerEventData eventData)
    {
        isHover = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isHover = false;
    }
}
