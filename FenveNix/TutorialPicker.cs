/*
 * Tutorial step holding references to a hover controller, a placement and a tooltip; its overrides
 * only call the base hooks or do nothing.
 */
using UnityEngine;

public class TutorialPicker : TutorialBase
{
    public HoverControllerTutorialPicker tutorialHover;
    public Transform hoverPlace;
    public GameObject TutorialTooltip;


    public override void StartTutorial()
    {
        base.StartTutorial();
    }

    public override void onEnableTutorial()
    {
        base.onEnableTutorial();

    }

    private void Update()
    {
     
    }

    public override void CloseTutorial()
    {

    }

    public override void HideTutorial()
    {

    }

    public override void CheckIfCanEnableTutorial()
    {

    }
}
