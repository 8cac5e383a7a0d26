/*
 * A ScrollRect whose begin-drag, drag and end-drag handlers do nothing, so pointer drags never
 * move its content.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NoScrollRect : ScrollRect
{

    public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
       return;
    }

    public override void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        return;
    }

    public override void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        return;
    }

   
}
