/*
 * Owns the gizmo mode toggles and the one highlighted border among them. Start initializes each
 * toggle and hides the tools panel, and OnEnable lets each toggle restore its state. Update keeps
 * registering this manager on the editor singleton whenever one exists. Toggles call
 * ShowHideBorder and set currentState when they take over.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TogglesManager : MonoBehaviour
{
    public List<ToggleBase> Toggles;
    [SerializeField]
    GameObject toolsContent;
    [SerializeField]
    TipManager tipManager;
    public GameObject currenBorder;
    public ToggleBase currentState;
    public CoachMarkController coachMarkcontroller;
    
    void Start()
    {
        foreach (var toggle in Toggles)
        {
            toggle.Initialize();
        }

        toolsContent.SetActive(false);
    }

    void Update()
    {
        if (NftEditor.instance != null)
        {
            NftEditor.instance.toggleManager = this;
        }
    }
    private void OnEnable()
    {
        foreach (var toggle in Toggles)
        {
            toggle.OnEnableToogle();
        }
    }

    public string getCurrentToogleType()
    {
        // Throws if no toggle has set currentState yet; Translate_Toggle sets it during
        // Initialize.
        return currentState.GetType().FullName;
    }
    
    public void NextToogle(EditorGyzmoController.EGyzmoType current)
    {
        switch (current)
        {
            case EditorGyzmoController.EGyzmoType.Translate:
                // Matching is by exact type name, so if no entry has that name, Find returns null
                // and the ChangeTo call throws. Gizmo types not listed here fall through with no
                // change.
                Toggles.Find(x => x.GetType().FullName == "Translate_Toggle").ChangeTo();
                break;
            case EditorGyzmoController.EGyzmoType.Rotation:
                Toggles.Find(x => x.GetType().FullName == "Rotate_Toggle").ChangeTo();
                break;
            case EditorGyzmoController.EGyzmoType.Scale:
                Toggles.Find(x => x.GetType().FullName == "Scale_Toggle").ChangeTo();
                break;
        }
    }

    /// <summary>
    /// Hides the previous border before showing the next, so borders passed through here are shown
    /// one at a time; passing null just hides the current one.
    /// </summary>
    public void ShowHideBorder(GameObject nextBorder=null)
    {
        if(currenBorder!=null)
        {
            currenBorder.SetActive(false);
        }
        currenBorder = nextBorder;
        if(currenBorder!=null)
        {
            currenBorder.SetActive(true);
        }
    }
    

    public void HideShowTranslateRotateScaleTools(bool state)
    {
        toolsContent.SetActive(state);
        coachMarkcontroller.ShowHide_Transformations(state);
        tipManager.ModelTools_Manager(state);
    }

   
}
