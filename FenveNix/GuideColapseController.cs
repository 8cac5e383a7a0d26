/*
 * Puts the hierarchy and inspector collapsible panels into opposite states: DisableAllColapse
 * turns collapsing off for the hierarchy and on for the inspector, and ActivateAllColapse does the
 * reverse.
 */
using UnityEngine;

public class GuideColapseController : MonoBehaviour
{
    [SerializeField] private CollapsibleElement HierachyGuide;
    [SerializeField] private CollapsibleElement InspectorGuide;

    public void DisableAllColapse()
    {
        HierachyGuide.DisableCollapse();
        InspectorGuide.AtivateCollapse();
        Debug.Log("Disable");
    }
    public void ActivateAllColapse()
    {
        HierachyGuide.AtivateCollapse();
        InspectorGuide.DisableCollapse();
        Debug.Log("Activate");
    }

}
