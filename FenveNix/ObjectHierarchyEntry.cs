/*
 * One row of the object hierarchy UI: it shows a model's name, keeps its child rows inside a
 * collapse zone, and tracks hover. A row counts as hovered only when both the flag set by
 * IsHoverThisEntry and the pointer-inside flag from the event system are on.
 */
using FenveNix.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
public class ObjectHierarchyEntry : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public ObjectHierarchyController controller;

    [Header("UI Content")]
    [SerializeField] public TextMeshProUGUI hierarchyLabel;
    [SerializeField] public RectTransform ColapseZone;
    public List<ObjectHierarchyEntry> HierarchyChilds;
    [SerializeField] private GameObject ColapseImage;

    [Header("Model Information")]
    public GameObject Model;
    public LinkedGameObject linkedGameobject;
    public HoverElement hoverElement;
    private bool hoverUIOn;
    private bool mouseHoverUI;
    public bool isHover;

    // Initial the Entry
    public void InitializeEntry(ObjectHierarchyController father, string Name, GameObject Model, InspectorElement inspector = null)
    {
        controller = father;
        hierarchyLabel.text = Name;
        this.Model = Model;
        // The linked object is found by the model's name through the editor's linked manager, so
        // models that share a name resolve to the same result.
        linkedGameobject = controller.manager._editor.linkedManager.getLinkedGameobjectFromName(Model.name);
        // New rows start with the collapse image hidden; AddChild shows it once a child exists.
        ColapseImageShowHide(true, false);
    }

    public void AddChild(ObjectHierarchyEntry child)
    {
        // Setting parent this way keeps the child's world position.
        child.transform.parent = ColapseZone;
        HierarchyChilds.Add(child);
        ColapseImageShowHide(true, true);
    }

    /// <summary>
    /// With force, the image takes the given status; otherwise it toggles based on
    /// activeInHierarchy, which is false whenever an ancestor is inactive.
    /// </summary>
    public void ColapseImageShowHide(bool force = false, bool status = false)
    {
        if (force)
            ColapseImage.SetActive(status);
        else
            ColapseImage.SetActive(!ColapseImage.activeInHierarchy);
    }

    // change color in editor
    public void IsHoverThisEntry()
    {
        hoverUIOn = true;
        controller.manager._editor.HandleSelectionManager.HandleModelHover(linkedGameobject);
    }
    public void NotHoverThisEntry()
    {
        hoverUIOn = false;
    }

    // if the mouse leaves the block element this function is activated
    public void OnPointerExit(PointerEventData eventData)
    {
        mouseHoverUI = false;
    }

    // if the mouse are on the block element this function are actived
    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseHoverUI = true;
    }

    public bool isHoverThisUI()
    {
        if (hoverUIOn && mouseHoverUI)
        {
            isHover = true;
        }
        else
        {
            isHover = false;
        }

        return isHover;
    }
}
