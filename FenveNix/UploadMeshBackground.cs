/*
 * Hides the library panel on a left mouse press while the pointer is over this object, with
 * pointer enter and exit events keeping the hover flag current.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UploadMeshBackground : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private bool isHover;
    [SerializeField] private GameObject OurLibrary;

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
        if (isHover && Input.GetKeyDown(KeyCode.Mouse0))
        {
            OurLibrary.SetActive(false);
            isHover = false;
        }
    }
}
