/*
 * Keeps track of one selected and one hovered guide object and drives their outlines, the editor
 * gizmo and the inspector. Both handlers map the scene object they receive through
 * linkedObjectManager to its LinkedGameObject and clear any previous state before applying the new
 * one, so passing null only clears. It also tests whether an object counts as a default model and
 * switches all default models on or off together with their linked counterparts.
 */
using FenveNix.NFTCommon.Components;
using System.Collections.Generic;
using UnityEngine;

public class DefaultModelHandler : MonoBehaviour
{
    //REFERENCES
    [SerializeField] private LinkedObjectManager linkedObjectManager;

    /// <summary>
    /// Membership is tested by reference; CheckIfIsDefault and ModelsStateHandle both read this
    /// list.
    /// </summary>
    public List<GameObject> DefaultModels = new List<GameObject>();

    //LINKED GAMEOBJECTS
    public LinkedGameObject currentHover;

    public LinkedGameObject currentSelected;

    //OUTLINE COMPONENTS
    public GuideInspector guideInspector;
    public GuideHierarchy guideHierarchy;

    public void HandleGuideSelection(GameObject selection)
    {
        Debug.Log("Selection = " + selection);
        //SELECT

        if (currentSelected != null)
        {
            // The old selection is torn down first: its outline is switched off, the gizmo is
            // pointed at its linked object and then at null, the field is cleared and the
            // inspector is told there is no selection.
            NftEditor.instance.outlineManager.SwitchOutlineState(currentSelected.gameObject, false);
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(currentSelected.LinkedObject);
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(null);
            currentSelected = null;
            guideInspector.OnObjectSelection.Invoke(null);
        }
        // With null the call ends here and nothing stays selected; GuideEntry passes null this way
        // to deselect.
        if (selection == null)
        {
            return;
        }

        LinkedGameObject linkedGameObject = linkedObjectManager.getLinkedGameobjectFromGameobject(selection);
        NftEditor.instance.outlineManager.SwitchOutlineState(linkedGameObject.gameObject, true);
        NftEditor.instance.editorGyzmo.SetObjectBeingEdited(linkedGameObject.LinkedObject);

        currentSelected = linkedGameObject;
        Debug.Log("Inspe = " + currentSelected.LinkedObject);
        guideInspector.OnObjectSelection.Invoke(selection);
    }
    public void HandleGuideHover(GameObject selection)
    {
        if (currentHover != null)
        {
            NftEditor.instance.outlineManager.SwitchOutlineState(currentHover.gameObject, false);
            currentHover = null;
        }
        // If the hover being cleared was also the selected object, its outline was just switched
        // off, so this puts the selection outline back.
        if (currentSelected)
        {
            NftEditor.instance.outlineManager.SwitchOutlineState(currentSelected.gameObject, true);
        }
        if (selection == null)
        {
            return;
        }

        LinkedGameObject linkedGameObject = linkedObjectManager.getLinkedGameobjectFromGameobject(selection);
        NftEditor.instance.outlineManager.SwitchOutlineState(linkedGameObject.gameObject, true);
        currentHover = linkedGameObject;
    }
    public bool CheckIfIsDefault(GameObject obj)
    {
        if (DefaultModels.Contains(obj))
        {
            return true;
        }
        return false;
    }
    public bool CheckIfIsDefaultbyScript(GameObject obj)
    {

        // Unlike CheckIfIsDefault, this ignores the list and looks only for a DefaultModel
        // component on the object itself.
        if (obj.GetComponent<DefaultModel>() != null)
        {
            return true;
        }
        return false;
    }

    public void ModelsStateHandle(bool state)
    {
        foreach (var model in DefaultModels)
        {
            // Both the linked counterpart and the model itself are switched, so the pair always
            // ends in the same active state.
            linkedObjectManager.getLinkedGameobjectFromGameobject(model).gameObject.SetActive(state);
            model.SetActive(state);
        }
    }
}
