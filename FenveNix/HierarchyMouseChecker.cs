/*
 * Records whether the pointer is over this UI object; HierarchyToolsManager reads it to keep its
 * menu open.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class HierarchyMouseChecker : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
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
