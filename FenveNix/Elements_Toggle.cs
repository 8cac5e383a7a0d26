/*
 * Each click opens or closes every element section, and an Animator is driven through its
 * isShowing and isHover bools. If the guide collapse controller's object is active in the
 * hierarchy, that controller gets the open or close call; otherwise the regular collapse
 * controller gets it. Only one of the two is driven per click. Pointer enter and exit only update
 * the hover bool.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Elements_Toggle : ToggleBase, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Animator anim;

    [Header("Show Hide Elements Content")]
    public bool isShowing;
    public bool isHover;

    [SerializeField]ColapsableController colapseController;
    [SerializeField] GuideColapseController guideColapseController;

    public override void ChangeTo() 
    {
        base.ChangeTo();
    Debug.Log("cLICKED");
        // isShowing records what the last click did. True means the sections were opened, so this
        // click closes them.
        if (isShowing)
        {
            isShowing = false;
            if (guideColapseController.gameObject.activeInHierarchy)
            {
                guideColapseController.DisableAllColapse();
            }
            else
            {
                colapseController.DisableAllColapseElement();
            }
        }
        else
        {
            if (guideColapseController.gameObject.activeInHierarchy)
            {
                guideColapseController.ActivateAllColapse();
            }
            else
            {
                colapseController.ColapseAllElements();
            }
            // The close branch clears the flag first and this branch sets it last. The Animator
            // call below reads the final value in either case.
            isShowing = true;
        }

        // The Animator's isShowing parameter gets the new state whichever controller handled the
        // click.
        anim.SetBool("isShowing", isShowing);
    }

    public override void ColapseState()
    {
        base.ColapseState();
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void OnEnableToogle()
    {
        base.OnEnableToogle();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isHover = true;
        anim.SetBool("isHover", isHover);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isHover = false;
        anim.SetBool("isHover", isHover);
    }
}
