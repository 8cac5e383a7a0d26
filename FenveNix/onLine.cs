/*
 * A drop-line marker between hierarchy rows. It becomes visible and marks itself hovered only when
 * the pointer enters while HierarchyController reports an entry being dragged. It hides again on
 * pointer exit or when disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class onLine : MonoBehaviour , IPointerEnterHandler, IPointerExitHandler
{
    public HierarchyController controller;
    public bool isHover;
    public int currentFatherSiblingIndex;
    public bool isUp;
    public Image img;

    private void Start()
    {
        img = GetComponent<Image>();
    }

    public void SetLineSibling(int index)
    {
        currentFatherSiblingIndex = index;
    }

    private void OnDisable()
    {
        // Only the alpha changes, so the line keeps its colour while invisible.
        img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
        isHover = false;
    }
    public void OnPointerEnter(PointerEventData eventData)
    {

        if (controller.VerifyIfTheresEntryDragging())
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, 1);
            isHover = true;
        }
    }

        public void OnPointerExit(PointerEventData eventData)
    {
        img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
        isHover = false;
    }





}
