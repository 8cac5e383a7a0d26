/*
 * Keeps track of which of two tree views is active, the editor hierarchy or the object selector,
 * and the prefab that new rows in that view use. Most queries cast currentHierarchy to one
 * controller type and forward the call; when the cast fails they return null or false, and several
 * members work only for the editor view. Until an Initialize or Switch call sets currentHierarchy,
 * every cast fails, so queries return null or false and actions do nothing. Model hover
 * highlighting keeps the hovered element apart from a locked one, so the locked highlight survives
 * hover changes. Removal walks a row's child zones to delete its subtree.
 */
using FenveNix.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HierarchyManager : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject hierarchyElementPrefab;
    public GameObject ObjecthierarchyElementPrefab;

    /// <summary>
    /// Changed together with currentHierarchy in each Initialize and Switch method, so new rows
    /// always use the active view's prefab.
    /// </summary>
    GameObject currentUseElementPrefab;

    public NftEditor _editor;

    [Header("Hierarchys")]
    [SerializeField] HierarchyController editorHierarchy;
    [SerializeField] ObjectHierarchyController ObjectEditorHierarchy;

    [SerializeField] public ObjectSelectotController objSelectorController;

    public EntryBase currentHierarchy;

    HoverElement currentLockedElement;
    HoverElement currentHoverElement;

    public void InitializeEditorHierarchy()
    {
        currentHierarchy = editorHierarchy;
        currentUseElementPrefab = hierarchyElementPrefab;
        editorHierarchy.InitializeHierachy();

        // Registers this manager on the editor singleton, so the editor reaches whichever view was
        // initialised last.
        NftEditor.instance.hierarchyManager = this;
    }

    public void InitializeObjectSelector()
    {
        currentUseElementPrefab = ObjecthierarchyElementPrefab;
        currentHierarchy = ObjectEditorHierarchy;
        ObjectEditorHierarchy.InitializeHierachy();

        NftEditor.instance.hierarchyManager = this;
    }

    public void SwitchHierachys(bool isEditor)
    {
        if (isEditor)
        {
            currentHierarchy = editorHierarchy;
            currentUseElementPrefab = hierarchyElementPrefab;
            return;
        }
        currentHierarchy = ObjectEditorHierarchy;
        currentUseElementPrefab = ObjecthierarchyElementPrefab;
    }

    #region Editor Hierarchy
    /// <summary>
    /// Works only in the editor view; in the object view the call does nothing.
    /// </summary>
    public void InitializeEntryInCurrentHierarchy(GameObject Model, bool isChild, HierarchyEntry Father = null)
    {
        var element = currentHierarchy as HierarchyController;
        if(element != null)
        {
            element.InitializeEntry(Model, isChild, Father);
        }
    }

    public HierarchyController GetCurrentHierarchyEditor()
    {
        var element = currentHierarchy as HierarchyController;
        if (element != null)
            return element;
        return null;
    }

    public GameObject GetCurrentHierarchyPrefab()
    {
        return currentUseElementPrefab;
    }
    #endregion

    #region Current Hierarchy Information
    /// <summary>
    /// Returns null for a null link, for a view of neither type, or when the row or its hover
    /// element is missing.
    /// </summary>
    public HoverElement GetHoverElementFromCurrentHierarchy(LinkedGameObject linkedGameobj)
    {
        if (linkedGameobj == null)
            return null;

        var element = currentHierarchy as HierarchyController;
        if(element != null)
        {
            var entry = element.GetCurrentEntryUsingGameobject(linkedGameobj.LinkedObject);
            if(entry != null && entry.hoverElement != null)
            {
                return entry.hoverElement;
            }
        }
        else
        {
            var elementobject = currentHierarchy as ObjectHierarchyController;
            if(elementobject != null)
            {
                var entry = elementobject.GetCurrentEntryUsingGameobject(linkedGameobj.LinkedObject);
                if (entry != null && entry.hoverElement != null)
                {
                    return entry.hoverElement;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Only the editor view is searched; any other view gives null.
    /// </summary>
    public HierarchyEntry GetCurrentHierarchyEntry(LinkedGameObject linkedGameobj)
    {
        var element = currentHierarchy as HierarchyController;
        if (element != null)
        {
            var entry = element.GetCurrentEntryUsingGameobject(linkedGameobj.LinkedObject);
            if (entry != null)
                return entry;
        }

        return null;
    }
    public void VerifyIfTheresChildInAnyElement()
    {
        var element = currentHierarchy as HierarchyController;
        if (element != null)
        {
            element.VerifyIfTheresChildInHierarchy();
        }
    }

    public HierarchyEntry GetCurrentHierarchyEntry(GameObject model)
    {
        var element = currentHierarchy as HierarchyController;
        if (element != null)
        {
            var entry = element.GetCurrentEntryUsingGameobject(model);
            if (entry != null)
                return entry;
        }

        return null;
    }

    public void DeleteInCurrentHierarchy(HierarchyEntry element)
    {
        var hierarchy = currentHierarchy as HierarchyController;
        if(hierarchy != null)
        {
            hierarchy.DeleteHierarchyElement(element);
        }
    }

    /// <summary>
    /// The editor view is tried first, then the object view, and null comes back for neither.
    /// </summary>
    public HoverElement GetCurrentHoverElementUsingGameobjectInCurrentHierarchy(GameObject current)
    {
        var element = currentHierarchy as HierarchyController;
        if (element != null)
        {
            return element.GetCurrentHoverElementUsingGameobject(current);
        }

        var objElement = currentHierarchy as ObjectHierarchyController;
        if (objElement != null)
        {
            return objElement.GetCurrentHoverElementUsingGameobject(current);
        }


        return null;
    }

    public LinkedGameObject GetCurrentHierarchyLinkedObject(GameObject current)
    {
        var element = currentHierarchy as HierarchyController;
        if (element != null)
        {
            return element.GetCurrentEntryLinkedObject(current);
        }

        var elementBase = currentHierarchy as ObjectHierarchyController;
        if (elementBase != null)
        {
            return elementBase.GetCurrentEntryLinkedObject(current);
        }
        return null;
    }

    public HierarchyController GetEditorHierachyIfIsCurrent()
    {
        var element = currentHierarchy as HierarchyController;
        if (element != null)
            return element;
        return null;
    }

    public ObjectHierarchyController GetObjectHierachyIfIsCurrent()
    {
        var element = currentHierarchy as ObjectHierarchyController;
        if (element != null)
            return element;
        return null;
    }
    #endregion

    #region Hover And Clicking Handlers

    /// <summary>
    /// Hovering the gizmo suppresses all hover changes. With a locked element, the previous hover
    /// highlight is removed unless it is the locked one, and the new element is highlighted unless
    /// it is the locked one. Without a lock, the old highlight is swapped for the new one, and null
    /// just clears it.
    /// </summary>
    public void HandleHierarchyHoverModels(HoverElement element)
    {
        if (NftEditor.instance.editorGyzmo.IsBeingInteracted)
            return;
        if (currentLockedElement != null)
        {
            if (element != null)
            {
                if (currentLockedElement != currentHoverElement)
                {
                    HoverController.Unselect(currentHoverElement);
                }
                currentHoverElement = element;
                if (currentLockedElement != element)
                {
                    HoverController.SetSelected(element, false);
                    return;
                }
                return;
            }
            else
            {
                if (currentLockedElement != currentHoverElement)
                {
                    HoverController.Unselect(currentHoverElement);
                }
                currentHoverElement = null;
                return;
            }
        }
        else
        {
            if (element != null)
            {
                if (currentHoverElement != null)
                {
                    HoverController.Unselect(currentHoverElement);
                }
                currentHoverElement = element;
                HoverController.SetSelected(element, false);
                return;
            }
            if (currentHoverElement != null)
            {
                HoverController.Unselect(currentHoverElement);

            }
            currentHoverElement = null;
        }
    }

    public void HandleHierarchyHoverSelecting(HierarchyEntry element)
    {
        var current = currentHierarchy as HierarchyController;
        if (current != null)
        {
            current.HandleSingleSelection(element);
        }
    }
    #endregion

    /// <summary>
    /// Deletes a row and its subtree, bottom up. For A with child B with child C, the method
    /// recurses into C, then deletes B, then deletes A. Every transform under a ColapseZone is
    /// expected to carry a HierarchyEntry. If the row itself turns up among its children or
    /// grandchildren, the method returns at once without deleting the row.
    /// </summary>
    public void RemoveHierachyChildElement(HierarchyEntry element)
    {
        foreach (Transform child in element.ColapseZone)
        {
            if (child.gameObject == element.gameObject)
            {
                return;
            }

            foreach (Transform childGrand in child.GetComponent<HierarchyEntry>().ColapseZone)
            {
                if (childGrand.gameObject == element.gameObject)
                    return;
                RemoveHierachyChildElement(childGrand.GetComponent<HierarchyEntry>());
            }
            if (child != null)
            {
                var element2 = currentHierarchy as HierarchyController;
                if (element2 != null)
                {
                    element2.DeleteHierarchyElement(child.GetComponent<HierarchyEntry>());
                }
            }
        }
        if(element != null)
        {
            var elementNext = currentHierarchy as HierarchyController;
            if (elementNext != null)
            {
                elementNext.DeleteHierarchyElement(element);
            }
        }
    }

    /// <summary>
    /// Asks the active view of either type whether any row is hovered; false when no view is set.
    /// </summary>
    public bool CheckIfTheresEntryHover()
    {
        var currentEditor = currentHierarchy as HierarchyController;
        if(currentEditor != null)
        {
            return currentEditor.VerifyIfAnyEntryIsHover();
        }

        var current2 = currentHierarchy as ObjectHierarchyController;
        if(current2 != null)
            return current2.VerifyIfAnyEntryIsHover();

        return false;
    }

    /// <summary>
    /// Finds the entry whose hover element matches the single selected entry (none while no entry
    /// is selected).
    /// </summary>
    public HierarchyEntry GetCurrentLockedEntry()
    {
        // Only the editor view has a locked entry; the object view gives null.
        var current = currentHierarchy as HierarchyController;
        if(current != null && current.currentSingleSelected != null)
        {
            foreach (var element in current.Elements)
            {
                if (element.hoverElement == current.currentSingleSelected.hoverElement)
                {
                    return element;
                }
            }
            return null;
        }
        return null;
    }

    #region Parenting

    /// <summary>
    /// Depth-first search for the row whose Model is the given object. Each root is checked, then
    /// its direct children, then the children of those by recursion. Each GetEntryChilds call
    /// rebuilds that row's HierarchyChilds from its transforms as a side effect.
    /// </summary>
    public HierarchyEntry GameObjectToHierarchyElement(IList<HierarchyEntry> rootList, GameObject objectToCheckParent)
    {
        foreach (var item in rootList)
        {
            if (item.Model.gameObject == objectToCheckParent)
            {
                return item;
            }

            //Check for childs
            var list = item.GetEntryChilds();

            if (list != null)
            {
                foreach(var item2 in list)
                {
                    if (item2.Model.gameObject == objectToCheckParent)
                        return item2;

                    var obj = GameObjectToHierarchyElement(item2.GetEntryChilds(), objectToCheckParent);

                    if (obj != null)
                        return obj;
                }
            }
        }

        return null;
    }
    #endregion

}
