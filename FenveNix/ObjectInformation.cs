/*
 * At Start, optionally caches this object's HierarchyEntry and the linked object found by that
 * entry's model name, each behind its own inspector flag.
 */
using UnityEngine;

public class ObjectInformation : MonoBehaviour
{
    [Header("Get Info")]
    public bool getLinkedObject;
    public bool getHierarchyEntryElement;

    [Header("Info")]
    [HideInInspector]
    public LinkedGameObject linked;
    [HideInInspector]
    public HierarchyEntry hierarchyEntry;

    private void Start()
    {
        if (getLinkedObject)
        {
            // Needs a HierarchyEntry on the same object and NftEditor.instance already set when
            // Start runs.
            linked = NftEditor.instance.linkedManager.getLinkedGameobjectFromName(GetComponent<HierarchyEntry>().Model.name);
        }

        if (getHierarchyEntryElement)
        {
            hierarchyEntry = GetComponent<HierarchyEntry>();
        }
    }
}
