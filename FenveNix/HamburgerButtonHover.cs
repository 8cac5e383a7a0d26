/*
 * Hover highlight: WhiteBar is hidden at Start, shown when the pointer enters this element and
 * hidden again when it leaves, through the EventSystem pointer callbacks.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
public class HamburgerButtonHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private GameObject WhiteBar;
    private void Start()
    {
        WhiteBar.SetActive(false);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        WhiteBar.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        WhiteBar.SetActive(false);
    }
}
