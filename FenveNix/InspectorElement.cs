/*
 * Hosts the inspector sections for the selected model, choosing which ones to show and deciding
 * each frame whether a close request may be honoured. ChangeModel stores the selection and
 * rebuilds the sections. HideInspector resets every section and hides the content unless cantClose
 * blocks it. cantClose is rewritten in Update from the colour picker and background hover state,
 * so a value set by a section lasts only until the next frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InspectorElement : MonoBehaviour
{
    public GameObject currentSelectedModel;
    public GameObject LastSelectedModel;

    public CollapsibleElement hideElement;
    public CollapsibleElement hierarchyElement;
    public Texture_Inspector textureInspector;
    private bool InspectorActive;
    public GameObject colorPicker;
    public GameObject content;
    public Transform_Inspector transformInspector;

    public List<InspectorBase> inspectorPropeties = new List<InspectorBase>();
    public List<InspectorBackground> backgroundChecks;

    public bool cantClose;

    public ColapsableController colapseController;
    

    HierarchyEntryElement currentEntry;
    [SerializeField] DefaultModelsController defaultModelsController;

    void Start()
    {
        content.SetActive(false);
        foreach (InspectorBase property in inspectorPropeties)
        {
            property.ColapseStart();
            // Sections get their back-reference here, so their fatherElement is set only after
            // this Start runs.
            property.fatherElement = this;
        }
    }

    public void setCurrentHierarchyEntry(HierarchyEntryElement entry)
    {
        currentEntry = entry;
    }
    public void ChangeModel(GameObject model)
    {
        currentSelectedModel = model;
        UpdateInspector(model);
        hideElement.AtivateCollapse();
        hierarchyElement.DisableCollapse();
    }

    private void Update()
    {
        CheckIfIsHoverBackground();
    }

    private void CheckIfIsHoverBackground()
    {
        if (colorPicker.activeInHierarchy)
        {
            cantClose = true;
            return;

        }
        // The flag ends true if any background is hovered and false if none is. With an empty list
        // it keeps its previous value.
        foreach (InspectorBackground background in backgroundChecks)
        {
            if (background.isHover)
            {
                cantClose = true;
                return;
            }
            else
            {
                cantClose = false;
            }
        }
    }

    public Transform_Inspector GetTransformInspector()
    {
        return transformInspector;
    }

    void UpdateInspector(GameObject model)
    {
        // Skips the rebuild when the inspector is already open on the same model. ChangeModel
        // assigns currentSelectedModel first, so LastSelectedModel still holds the previous choice
        // here.
        if (!InspectorActive || LastSelectedModel != currentSelectedModel)
        {
            content.SetActive(true);
            // An open colour picker is cancelled before the sections are refreshed for the new
            // model.
            if (colorPicker.activeInHierarchy)
            {
                colorPicker.GetComponent<TS.ColorPicker.ColorPicker>().UI_Button_Cancel();
                colorPicker.SetActive(false);
            }

            foreach (InspectorBase property in inspectorPropeties)
            {
                if (property.CanOpen(currentSelectedModel))
                {
                    // Models known to DefaultModelsController show only the transform section;
                    // every other applicable section is hidden for them.
                    if (!defaultModelsController.VerifyIfModelExists(currentSelectedModel))
                    {
                        property.gameObject.SetActive(true);
                        property.OnModelChange(currentSelectedModel);
                    }
                    else
                    {
                        if (property is Transform_Inspector)
                        {
                            property.gameObject.SetActive(true);
                            property.OnModelChange(currentSelectedModel);
                        }
                        else
                        {
                            property.gameObject.SetActive(false);
                        }
                    }
                    
                }
               else
                {
                    property.gameObject.SetActive(false);
                }
            }
            LastSelectedModel = model;
            InspectorActive = true;
        }
    }

    public void HideInspector(bool forceToClose = false)
    {
        // The non-short-circuit | evaluates both sides. forceToClose closes the inspector even
        // while cantClose is set.
        if ((InspectorActive && !cantClose) | forceToClose)
        {
            if (colorPicker.activeInHierarchy)
            {
                colorPicker.GetComponent<TS.ColorPicker.ColorPicker>().UI_Button_Cancel();
                colorPicker.SetActive(false);
            }

            // When a collapse controller is assigned it takes over closing; otherwise the hide
            // element's collapse is disabled directly.
            if(colapseController != null)
            {
                Debug.Log("Close");
                colapseController.CloseIspector();
            }
            else
            {
                hideElement.DisableCollapse();
            }
       
            foreach (InspectorBase property in inspectorPropeties)
            {
                property.OnHideInspector();

            }
            InspectorActive = false;
            content.SetActive(false);
         
        }
    }
}
