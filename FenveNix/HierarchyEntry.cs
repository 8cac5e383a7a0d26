/*
 * A tree row that mirrors one scene model. It shows a label, a collapse arrow over a child zone
 * and a selection tint, and it supports drag-and-drop reparenting. InitializeEntry must run first,
 * because every later handler reads the controller and linked object it stores. The row counts as
 * hovered only when the controller-driven hover flag and this object's own pointer events agree. A
 * drag can start only on the controller's locked entry while no other drag runs: OnDrag shows the
 * drop lines and moves the drag label, and OnEndDrag asks the controller to move the row. Children
 * are kept twice, as transforms under ColapseZone and in HierarchyChilds with a FatherEntry
 * back-link.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;
using FenveNix.UI;

public class HierarchyEntry : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public HierarchyController controller;
    InspectorElement inspector;

    [Header("UI Content")]
    [SerializeField] public TextMeshProUGUI hierarchyLabel;
    [SerializeField] Button GeneralButton;
    [SerializeField] Button ColapseButton;
    [SerializeField] public RectTransform ColapseZone;
    [SerializeField] GameObject ColapseImage;
    /// <summary>
    /// Drop-target lines of this row: the first one with isHover set gives its
    /// currentFatherSiblingIndex as the drop position, and InitializeEntry hands each one the
    /// controller.
    /// </summary>
    [SerializeField] public List<onLine> Lines;

    [SerializeField] public HoverElement hoverElement;
    [SerializeField] public Image LockElementUI;

    [SerializeField] public HorizontalLayoutGroup ContentMove;

    [Header("Model Information")]
    public GameObject Model;

    public LinkedGameObject linkedGameobject;

    [Header("Childs")]
    private HierarchyEntry FatherEntry;
    public List<HierarchyEntry> HierarchyChilds;


    [Header("Variables")]
    public bool isHover;

    [HideInInspector] public bool isDragging;
    /// <summary>
    /// Set by IsHoverThisEntry and NotHoverThisEntry, not by pointer events.
    /// </summary>
    private bool hoverUIOn;
    /// <summary>
    /// Set by this object's own pointer enter and exit events.
    /// </summary>
    private bool mouseHoverUI;

    /// <summary>
    /// Position and parent recorded at drag start, before the controller moves anything.
    /// </summary>
    [HideInInspector] public int siblingIndex;
    [HideInInspector] public Transform currentRoot;

    [Header("DEBUG")]
    public bool activate;

    /// <summary>
    /// Sets up the row before any other call; the linked object is looked up once by Model.name and
    /// stored, so later renames do not change it.
    /// </summary>
    public void InitializeEntry(HierarchyController father, string Name, GameObject Model,InspectorElement inspector = null)
    {
        controller = father;
        hierarchyLabel.text = Name;
        this.Model = Model;

        this.inspector = inspector;

        linkedGameobject = controller.manager._editor.linkedManager.getLinkedGameobjectFromName(Model.name);

        // The collapse arrow starts hidden and appears once a child is added or found.
        ColapseImageShowHide(true,false);
        ButtonsInitialize();
        foreach (var line in Lines)
        {
            line.controller = father;
        }
        // The lock tint starts at alpha 0; HandleEntrySelection raises it to 0.2 while the row is
        // selected.
        LockElementUI.color = new Color(LockElementUI.color.r, LockElementUI.color.g, LockElementUI.color.b, 0);
    }

    void ButtonsInitialize()
    {
        // Clearing listeners first keeps a repeated InitializeEntry from stacking click handlers.
        GeneralButton.onClick.RemoveAllListeners();
        GeneralButton.onClick.AddListener(()=>
        {
            SelectEntry();
        });
        ColapseButton.onClick.RemoveAllListeners();
        ColapseButton.onClick.AddListener(() =>
        {
           // The new state is the opposite of the zone's activeInHierarchy, so an open zone under
           // an inactive parent reads as closed and a click opens it.
           ChangeStateColapse(!ColapseZone.gameObject.activeInHierarchy);
        });
    }

    public void SelectEntry()
    {
        // While either modifier flag is set, a click selects nothing here.
        if (InteractionManager.instance.PressLeftShift || InteractionManager.instance.PressControlShift)
        {
            return;
        }
        controller.HandleSingleSelection(this);
        controller.manager._editor.HandleSelectionManager.HandleLockedModelSelection(linkedGameobject);
        
        controller.SelectedRightNow = true;
    }

    //Colapse Buttons
    public void ColapseImageShowHide(bool force = false, bool status = false)
    {
        if(force)
        {
            ColapseImage.SetActive(status);
            return;
        }
        ColapseImage.SetActive(!ColapseImage.activeInHierarchy);
    }


    /// <summary>
    /// Besides relaying hover to the model, this marks the row as the drop target, but only while
    /// another entry is being dragged.
    /// </summary>
    public void IsHoverThisEntry()
    {
        hoverUIOn = true;
        controller.manager._editor.HandleSelectionManager.HandleModelHover(linkedGameobject);
        if(controller.VerifyIfTheresEntryDragging() && controller.currentDragging != this)
        {
            controller.currentHoverDragging = this;
        }
    }

    public void NotHoverThisEntry()
    {
        hoverUIOn = false;
        controller.manager._editor.HandleSelectionManager.HandleModelHover(null);

        // The drop target is cleared whether or not this row was the target.
        controller.currentHoverDragging = null;
    }

    #region Dragging Hierarchy

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseHoverUI = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseHoverUI = true;
    }

    /// <summary>
    /// Recomputes isHover from both flags on each call, so a stale pointer flag alone never counts
    /// as hover.
    /// </summary>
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

    public void OnDrag(PointerEventData eventData)
    {
        // Rows that did not start the drag ignore drag events.
        if (isDragging)
        {
            controller.SwitchStateEntryLinea();
            LockElementUI.gameObject.SetActive(false);
            controller.MoveDragLabel();
        }

    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        
        // Only the locked entry starts a drag, and only one drag runs at a time.
        if (!controller.VerifyIfTheresEntryDragging() && controller.manager.GetCurrentLockedEntry() == this)
        {
            siblingIndex = transform.GetSiblingIndex();
            currentRoot = transform.parent;
            controller.currentDragging = this;
            isDragging = true;
            controller.SetLinesSiblings();

            controller.SetLabel(true, Model.name);

            CursorManager.SetCursor(CursorStates.HierarchyDrag);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // End of drag runs even when the drag never started here (the entry was not selected):
        // then nothing moves, and the cleanup below tolerates isDragging being false.
        Debug.Log("On end drag : " + Model.name);

        if (isDragging) controller.MoveEntryTo();
        controller.SwitchStateAllLines(false);
        controller.currentDragging = null;
        LockElementUI.gameObject.SetActive(true);

        isDragging = false;

        controller.SetLabel(false, "");

        CursorManager.SetCursor(CursorStates.Default);
        
    }

    public void SwitchStateLines(bool state)
    {
        foreach (var line in Lines)
        {
            line.gameObject.SetActive(state);
        }
    }

    public bool VerifyIfAnyLineIsHover()
    {
        foreach (var line in Lines)
        {
            if (line.isHover)
            {
                return true;
            }
        }
        return false;
    }

    public int GetCurrentSiblingIndexInLines()
    {
        foreach (var line in Lines)
        {
            if (line.isHover)
            {
                return line.currentFatherSiblingIndex;
            }
        }
        return -1;
    }

    /// <summary>
    /// Reparents the row, fixes the father links, then sets indentation. For example, if moveTo has
    /// NextColapseSpaceValue 20 and ColapseValueIncrease is 15, this row gets left padding 20 and
    /// its own zone's NextColapseSpaceValue becomes 35, so rows dropped into it sit further right.
    /// </summary>
    public void MoveEntry(int index, Transform moveTo,HierarchyEntry Father =null)
    {
        transform.parent = moveTo;

        // The sibling index is applied after reparenting because it counts within the new parent.
        transform.SetSiblingIndex(index);

        AddChildToList(Father);
        

        // When the destination carries no ColapseValue, padding stays as it was.
        var colapse = moveTo.GetComponent<ColapseValue>();
        if (colapse != null)
        {
            ContentMove.padding.left = colapse.NextColapseSpaceValue;
            var valueToColapse = ColapseZone.GetComponent<ColapseValue>();
            if(valueToColapse != null)
            {
                valueToColapse.NextColapseSpaceValue = colapse.NextColapseSpaceValue + controller.ColapseValueIncrease;
            }
        }

        controller.VerifyIfTheresChildInHierarchy();

    }

    /// <summary>
    /// Removes the row from its old father's list before adding it to the new one; a null Father
    /// leaves the row without a father.
    /// </summary>
    void AddChildToList(HierarchyEntry Father)
    {
        if (FatherEntry != null)
        {
            if (FatherEntry.HierarchyChilds.Contains(this))
            {
                FatherEntry.HierarchyChilds.Remove(this);
            }
            FatherEntry = null;
        }
        if(Father != null)
        {
            Father.HierarchyChilds.Add(this);
            FatherEntry = Father;
        }
    }

    /// <summary>
    /// Shows the arrow exactly when HierarchyChilds is non-empty, so the list must be current
    /// before this call.
    /// </summary>
    public void VerifyIfTheresChilds()
    {
        if(HierarchyChilds.Count == 0)
        {
            ColapseImage.gameObject.SetActive(false);
            return;
        }
        if(HierarchyChilds.Count > 0)
        {
            ColapseImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The arrow rotation is relative (-90 on open, +90 on close), so its angle stays right only
    /// while open and close calls alternate.
    /// </summary>
    void ChangeStateColapse(bool state)
    {
        if(state)
        {
            ColapseZone.gameObject.SetActive(true);
            ColapseImage.transform.Rotate(new Vector3(0, 0, -90));
            return;
        }
        ColapseZone.gameObject.SetActive(false);
        ColapseImage.transform.Rotate(new Vector3(0, 0, 90));
    }

    /// <summary>
    /// Rebuilds the list from direct transform children of ColapseZone only; list entries without a
    /// matching transform there are dropped.
    /// </summary>
    public List<HierarchyEntry> GetEntryChilds()
    {
        HierarchyChilds.Clear();
        
        foreach (Transform child in ColapseZone)
        { 
            var element = child.GetComponent<HierarchyEntry>();
            if (element != null)
            {
                if (!HierarchyChilds.Contains(element))
                {
                    HierarchyChilds.Add(element);
                }
            }        
        }
        return HierarchyChilds;
    }

    /// <summary>
    /// A child already in the list is ignored; otherwise it is parented under ColapseZone, linked
    /// back to this row, and the arrow is forced visible.
    /// </summary>
    public void AddChild(HierarchyEntry child)
    {

        if (HierarchyChilds.Contains(child))
            return;

        child.transform.parent = ColapseZone;

        HierarchyChilds.Add(child);
        child.FatherEntry = this;
        ColapseImageShowHide(true,true);
    }

    /// <summary>
    /// Keeps the tint and the controller's selection list in step; repeated calls with the same
    /// state change nothing.
    /// </summary>
    public void HandleEntrySelection(bool state)
    {
        if(state)
        {
            if(!controller.ListOfCurrentSelected.Contains(this))
            {
                LockElementUI.color = new Color(LockElementUI.color.r, LockElementUI.color.g, LockElementUI.color.b, 0.2f);
                controller.ListOfCurrentSelected.Add(this);
            }
            return;
        } 
        if(controller.ListOfCurrentSelected.Contains(this))
        {
            LockElementUI.color = new Color(LockElementUI.color.r, LockElementUI.color.g, LockElementUI.color.b, 0);
            controller.ListOfCurrentSelected.Remove(this);
        }
    }


    #endregion
}
