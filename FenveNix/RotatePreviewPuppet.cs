/*
 * Spins the choose view's puppet holder around its Y axis while the left mouse button is held and
 * the pointer is over anything on the UILayer layer. Each frame it raycasts the pointer position
 * through the current EventSystem and checks the layers of the hit objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class RotatePreviewPuppet : MonoBehaviour
{
    public float horizontalSpeed = 2.0f;
    public float verticalSpeed = 2.0f;

    [SerializeField] ChoosePuppetView mainFather;

    public int UILayer;

    void Update()
    {
        if (IsPointerOverUIElement() && Input.GetMouseButton(0))
        {
            // The angle is the speed times this frame's mouse X movement, e.g. speed 2 and
            // movement 1.5 turn the holder 3 degrees.
            float h = horizontalSpeed * Input.GetAxis("Mouse X");
            float v = verticalSpeed * Input.GetAxis("Mouse Y");
            mainFather.PuppetHolder.transform.Rotate(0, h, 0);
        }
    }

    public bool IsPointerOverUIElement()
    {
        return IsPointerOverUIElement(GetEventSystemRaycastResults());
    }



    private bool IsPointerOverUIElement(List<RaycastResult> eventSystemRaysastResults)
    {
        for (int index = 0; index < eventSystemRaysastResults.Count; index++)
        {
            RaycastResult curRaysastResult = eventSystemRaysastResults[index];
            // UILayer is a layer index compared with each hit object's layer. One hit on that
            // layer is enough.
            if (curRaysastResult.gameObject.layer == UILayer)
                return true;
        }
        return false;
    }

    static List<RaycastResult> GetEventSystemRaycastResults()
    {
        // Needs an active EventSystem. RaycastAll collects hits from all of its raycasters into
        // the list.
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;
        List<RaycastResult> raysastResults = new List<RaycastResult>();

        EventSystem.current.RaycastAll(eventData, raysastResults);

        return raysastResults;
    }
}
