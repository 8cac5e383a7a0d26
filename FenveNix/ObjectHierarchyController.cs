/*
 * Builds the UI list of hierarchy entries for the models returned by the asset manager, with one
 * entry per GameObject and child entries nested under their parent entry. InitializeHierachy shows
 * a loading state, clears earlier entries, then walks each root model depth-first. The Elements
 * list then serves lookups of an entry, its linked object or its hover element, and the check for
 * whether any entry is hovered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectHierarchyController : EntryBase
{
    [SerializeField] public HierarchyManager manager;
    public List<ObjectHierarchyEntry> Elements;

    [SerializeField] public GameObject RootContent;
    [SerializeField] private InspectorElement Inspector; // By default Null

    //Initialize the hierachy elements
    public void InitializeHierachy()
    {
        GarageWindow.SetLoading(true, "Prepare model....");

        // Existing entries are destroyed first, so calling this again rebuilds the list from
        // scratch.
        if (Elements.Count > 0)
            ClearElementsInList();

        // The result of setHierarchyOrderList is only tested for null; the models walked come from
        // GetAssetList.
        if(NftEditor.instance.setHierarchyOrderList() != null)
        {
            foreach (var father in NftEditor.instance.assetManager.GetAssetList())
            {
                    if (!Elements.Find(x => x.gameObject.GetComponent<ObjectHierarchyEntry>().Model == father))
                    {
                        InitializeToList(father);
                    }
            }
        }

        GarageWindow.SetLoading(false, "");
    }

    //Clear elements
    private void ClearElementsInList()
    {
        //Foreach element in the list
        foreach (ObjectHierarchyEntry element in Elements)
        {
            //Destroy the element from stage
            Destroy(element.gameObject);
        }

        //Remove all elements
        Elements.Clear();
    }

    /// <summary>
    /// Creates an entry for the model, then recurses into each child with isChild set and this
    /// entry as parent, so the UI tree mirrors the transform tree depth-first.
    /// </summary>
    private void InitializeToList(GameObject model, bool isChild = false, ObjectHierarchyEntry Father = null)
    {
        ObjectHierarchyEntry father = InitializeEntry(model, isChild, Father);
        if (model.transform.childCount != 0)
        {
            foreach (Transform child in model.transform)
            {
                if (!Elements.Find(x => x.gameObject.GetComponent<ObjectHierarchyEntry>().Model == child))
                {
                    InitializeToList(child.gameObject, true, father);
                }
            }
        }
    }
    public ObjectHierarchyEntry InitializeEntry(GameObject Model, bool isChild, ObjectHierarchyEntry Father = null)
    {
        // Each entry is a fresh instance of the manager's current prefab, placed under
        // RootContent; AddChild may then move it under its parent's collapse zone.
        ObjectHierarchyEntry ObjectInitialize = Instantiate(manager.GetCurrentHierarchyPrefab(),RootContent.transform).GetComponent<ObjectHierarchyEntry>();
        ObjectInitialize.InitializeEntry(this, Model.name, Model,Inspector);

        // if this element have Father an is Child add :
        if (isChild && Father != null)
        {
            Father.AddChild(ObjectInitialize);
        }
        if (!Elements.Contains(ObjectInitialize))
        {
            Elements.Add(ObjectInitialize);
        }
        else
        {
            Destroy(ObjectInitialize);
        }
        return ObjectInitialize;
    }
    /// <summary>
    /// Matches by Model name, not by reference, so with duplicate names the first entry in list
    /// order wins; entries whose Model is null are skipped.
    /// </summary>
    public ObjectHierarchyEntry GetCurrentEntryUsingGameobject(GameObject current)
    {
        foreach(ObjectHierarchyEntry entry in Elements)
        {
            if (entry.Model != null) {
                if (entry.Model.name == current.name) {
                    return entry;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as an entry reports both its UI hover flag and the pointer inside it;
    /// each checked entry also refreshes its isHover field.
    /// </summary>
    public bool VerifyIfAnyEntryIsHover()
    {
        foreach (ObjectHierarchyEntry entry in Elements)
        {
            if (entry.isHoverThisUI())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same name-based match as GetCurrentEntryUsingGameobject but returns the entry's
    /// linked object, or null if no entry matches.
    /// </summary>
    public LinkedGameObject GetCurrentEntryLinkedObject(GameObject current)
    {
        foreach (ObjectHierarchyEntry entry in Elements)
        {
            if (entry.Model != null)
            {
                if (entry.Model.name == current.name)
                {
                    return entry.linkedGameobject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike the name lookups, this compares the Model reference itself, so a different object
    /// with the same name does not match.
    /// </summary>
    public FenveNix.UI.HoverElement GetCurrentHoverElementUsingGameobject(GameObject current)
    {
        foreach (ObjectHierarchyEntry entry in Elements)
        {
            if(entry.Model == current)
            {
                return entry.hoverElement;
            }
        }
        return null;
    }
}
