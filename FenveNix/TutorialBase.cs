/*
 * Base for tutorial steps: Start runs StartTutorial once and each enable runs onEnableTutorial,
 * while all hooks are empty virtuals left to subclasses.
 */
using TMPro;
using UnityEngine;

public class TutorialBase : MonoBehaviour
{
    public TutorialController Manager;


    void Start()
    {
        StartTutorial();
    }

    private void OnEnable()
    {
        onEnableTutorial();
    }

    public virtual void StartTutorial()
    {

    }

    public virtual void onEnableTutorial()
    {

    }

    public virtual void CloseTutorial()
    {

    }

    public virtual void HideTutorial()
    {

    }

    public virtual void CheckIfCanEnableTutorial()
    {

    }

}
