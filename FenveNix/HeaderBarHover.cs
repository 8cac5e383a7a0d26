/*
 * Plays a hover animation by setting the Animator's "ishover" bool to true when the pointer enters
 * this UI element and false when it leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HeaderBarHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Animator animator;
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        animator.SetBool("ishover", true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        animator.SetBool("ishover", false);
    }
}
