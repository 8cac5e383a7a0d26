/*
 * Tracks whether the pointer is over this UI element through the event system's enter and exit
 * callbacks, and caches the required ObjectInformation at Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Adding this component makes Unity add ObjectInformation as well, so the GetComponent call in
/// Start finds one.
/// </summary>
[RequireComponent(typeof(ObjectInformation))]
public class TooltipTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool isToCreateGameobject;
    public bool isToDestroyGameobject;
    public bool isHover;
    private ObjectInformation info;

    private void Start()
    {
        info = GetComponent<ObjectInformation>();
    }
 

 

    public void OnPointerEnter(PointerEventData eventData)
    {
        isHover = true;
    }
   
    public void OnPointerExit(PointerEventData eventData)
    {
        isHover = false;
    }

    private void Update()
    {
        
    }
}
