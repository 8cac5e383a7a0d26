/*
 * Tracks pointer hover over this UI object in isHover, clearing it on pointer exit and when
 * disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseChecker : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool isHover = false;
    public void OnPointerEnter(PointerEventData eventData)
    {
        isHover = true;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        isHover = false;
    }
    private void OnDisable()
    {
        isHover = false;
    }
}
