/*
 * Component holding a hierarchy entry and an object hierarchy entry.
 */
using UnityEngine;

public class HoverInformation : MonoBehaviour
{
    public HierarchyEntry entry;
    public ObjectHierarchyEntry objEntry;
}
