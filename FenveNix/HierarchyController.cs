/*
 * Keeps a UI panel of HierarchyEntry rows in step with the scene objects under editor.editorRoot,
 * and turns pointer, drag and keyboard input on those rows into reparenting and selection.
 * InitializeHierachy builds the rows depth first, nesting each child row under its father's row,
 * and Elements holds them all as one flat list that every lookup scans. Drops go through
 * MoveEntryTo, which moves the UI row and also moves the model itself through the asset manager's
 * ParentTo. Selection state lives in ListOfCurrentSelected, currentSingleSelected and three
 * pre-order position bounds. A plain click sets the anchor, Ctrl-click toggles one row and
 * Shift-click grows or shrinks the range from the anchor, and each Ctrl or Shift change is saved
 * as a MultipleSelectCommand holding the locked lists from before and after.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveNix.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer enter and exit on this panel only set InsideHierarchy, and the Shift-click and
/// Ctrl-click handlers check that flag before they do anything.
/// </summary>
public class HierarchyController : EntryBase, IPointerEnterHandler, IPointerExitHandler {
    public HierarchyType hierarchyType;
    /// <summary>
    /// Supplies the row prefab and the editor reference that InitializeHierachy checks, resolves an
    /// added object's parent row, and holds the object selector that DeleteHierarchyElement
    /// updates.
    /// </summary>
    [SerializeField]
    public HierarchyManager manager;

    [Header("Position/Transforms")]
    [SerializeField]
    public GameObject RootContent;
    /// <summary>
    /// When nothing is hovered on drop and the dragged row's currentRoot is this transform,
    /// MoveEntryTo sends the row to RootContent and its model to editorRoot.
    /// </summary>
    public Transform DragTransform;

    /// <summary>
    /// SetLabel shows or hides this label with a given name, MoveDragLabel moves it to the mouse,
    /// and InitializeHierachy hides it.
    /// </summary>
    [SerializeField]
    public TMPro.TextMeshProUGUI DragLabel;
    /// <summary>
    /// Handed to every row in InitializeEntry.
    /// </summary>
    [SerializeField]
    private InspectorElement Inspector;

    /// <summary>
    /// Set by OnPointerEnter and OnPointerExit; while it is false, Shift-click and Ctrl-click are
    /// ignored.
    /// </summary>
    public bool InsideHierarchy = false;
    public int ColapseValueIncrease = 24;
    /// <summary>
    /// Flat list of every row, with parents before their children when InitializeToList builds it;
    /// lookups scan it in order, so the first match wins.
    /// </summary>
    public List<HierarchyEntry> Elements = new List<HierarchyEntry>();
    /// <summary>
    /// The row being dropped in MoveEntryTo.
    /// </summary>
    public HierarchyEntry currentDragging;
    public HierarchyEntry currentHover;
    /// <summary>
    /// The drop target row; MoveEntryTo fills it from the first row with a hovered line if it is
    /// still null.
    /// </summary>
    public HierarchyEntry currentHoverDragging;

    /// <summary>
    /// The target whose lines SwitchStateEntryLinea last turned on; MoveEntryTo clears it after
    /// every handled drop.
    /// </summary>
    public HierarchyEntry lastHoverDragging;

    //SELECTIONS
    public List<HierarchyEntry> ListOfCurrentSelected = new List<HierarchyEntry>();
    /// <summary>
    /// Anchor for Shift-click ranges; HandleMultipleIndexSelection does nothing while it is null.
    /// </summary>
    public HierarchyEntry currentSingleSelected;
    public bool multipleSelection = false;
    public bool SelectedRightNow = false;
    public NftEditor editor;
    /// <summary>
    /// Lower, Middle and Higher are 1-based pre-order positions under editor.editorRoot, as given
    /// by OnHierarchyIndexValue, and 0 means nothing is selected. Example: A, then A's child A1,
    /// then B are positions 1, 2 and 3.
    /// </summary>
    public int LowerSelected;
    public int MiddleSelected;
    public int HigherSelected;

    /// <summary>
    /// InteractionManager.instance must already exist when this Start runs, since all three
    /// listeners are added through it.
    /// </summary>
    private void Start() {
        InteractionManager.instance.OnPressControlA.AddListener(HandleSelectAll);
        InteractionManager.instance.OnPressShiftClick.AddListener(HandleMultipleIndexSelection);
        InteractionManager.instance.OnPressControlClick.AddListener(HandleSingleControlSelection);
    }

    /// <summary>
    /// Builds rows only while manager._editor is still null; later calls just set the loading state
    /// and hide the drag label.
    /// </summary>
    public void InitializeHierachy() {
        GarageWindow.SetLoading(true, "Prepare model....");
        DragLabel.gameObject.SetActive(false);
        if (manager._editor == null)
        {
            manager._editor = EditorSceneController.NftEditor;
            // Unity's bool conversion is false for both a null and a destroyed editor.
            if (!manager._editor) {
                Debug.LogError("No editor loaded for the hierarchy element", gameObject);
                return;
            }

            // Rows from an earlier build are removed first so the rebuild doesn't duplicate them.
            if (Elements.Count > 0) {
                ClearElementsInList();
            }

            //Execute the creator and set as selectable
            if (NftEditor.instance.setHierarchyOrderList() != null) {
                // Each top-level asset is expanded with all of its descendants; the Find check
                // skips an asset that already has a row.
                foreach (var father in NftEditor.instance.assetManager.GetAssetList()) {
                    if (!Elements.Find(x => x.gameObject.GetComponent<HierarchyEntry>().Model == father)) {
                        InitializeToList(father);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Gives a newly added scene object a row, nested under its parent's row when Elements has one,
    /// otherwise at the top level.
    /// </summary>
    private void OnEditorObjectAdded(GameObject addedObject) {
        var father = manager.GameObjectToHierarchyElement(Elements, addedObject.transform.parent.gameObject);
        if (father) {
            InitializeEntry(addedObject, true, father);
        }
        else {
            InitializeEntry(addedObject, false);
        }
    }

    /// <summary>
    /// Destroys each row's GameObject and then empties Elements, so no destroyed row stays in the
    /// list.
    /// </summary>
    private void ClearElementsInList() {
        foreach (var VARIABLE in Elements) {
            Destroy(VARIABLE.gameObject);
        }

        Elements.Clear();
    }

    /// <summary>
    /// Depth-first build: the row for model is made first, then every child transform gets a row
    /// with this one as Father, so rows enter Elements in pre-order.
    /// </summary>
    private void InitializeToList(GameObject model, bool isChild = false, HierarchyEntry Father = null) {
        HierarchyEntry create = InitializeEntry(model, isChild, Father);

        if (model.transform.childCount != 0) {
            //Create all childrens
            foreach (Transform child in model.transform) {
                if (!Elements.Find(x => x.gameObject.GetComponent<HierarchyEntry>().Model == child)) {
                    InitializeToList(child.gameObject, true, create);
                }
            }
        }
    }

    /// <summary>
    /// Instantiates the current prefab under RootContent, hands it this controller, the model's
    /// name, the model and the inspector, and attaches it to Father only when isChild is set and
    /// Father exists.
    /// </summary>
    public HierarchyEntry InitializeEntry(GameObject Model, bool isChild, HierarchyEntry Father = null) {
        GameObject create = Instantiate(manager.GetCurrentHierarchyPrefab(), RootContent.transform);
        var component = create.GetComponent<HierarchyEntry>();
        component.InitializeEntry(this, Model.name, Model, Inspector);
        if (isChild && Father != null) {
            Father.AddChild(component);
        }

        if (!Elements.Contains(component)) {
            Elements.Add(component); //Inclusion of element into the list
        }
        else {
            Destroy(component);
        }

        return component;
    }

    /// <summary>
    /// Mirrors a model reorder in the panel. Rows are found by model name; the child row joins the
    /// parent row's children and moves to index inside its ColapseZone. With no parent row, it
    /// moves under the RootContent of the hierarchy editor that NftEditor.instance.hierarchyManager
    /// reports as current.
    /// </summary>
    public void ChangeEntryIndex(GameObject parentModel, GameObject baseModel, int index) {
        HierarchyEntry CurrentHierarchyChild = GetCurrentEntryUsingGameobject(baseModel);
        HierarchyEntry CurrentHierarchyFather = GetCurrentEntryUsingGameobject(parentModel);
        if (CurrentHierarchyFather != null) {
            CurrentHierarchyFather.AddChild(CurrentHierarchyChild);
            CurrentHierarchyChild.MoveEntry(index, CurrentHierarchyFather.ColapseZone, null);
        }
        else {
            CurrentHierarchyChild.MoveEntry(index,
                NftEditor.instance.hierarchyManager.GetCurrentHierarchyEditor().RootContent.transform, null);
        }
    }

    /// <summary>
    /// Matches by name, not by reference, so when two models share a name the first row in Elements
    /// is returned. Rows whose Model is gone are passed over, and null input or no match gives
    /// null.
    /// </summary>
    public HierarchyEntry GetCurrentEntryUsingGameobject(GameObject current) {
        if (current == null) {
            return null;
        }
        else {
            foreach (var entry in Elements) {
                if (entry.Model != null && entry.Model.name == current.name) {
                    return entry;
                }
            }
        }


        return null;
    }

    /// <summary>
    /// Uses the same name match as GetCurrentEntryUsingGameobject but returns the row's
    /// linkedGameobject.
    /// </summary>
    public LinkedGameObject GetCurrentEntryLinkedObject(GameObject current) {
        foreach (var entry in Elements) {
            if (entry.Model != null && entry.Model.name == current.name) {
                return entry.linkedGameobject;
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike the two lookups above, this one compares the model by reference.
    /// </summary>
    public HoverElement GetCurrentHoverElementUsingGameobject(GameObject current) {
        foreach (var entry in Elements) {
            if (entry.Model == current) {
                return entry.hoverElement;
            }
        }


        return null;
    }

    /// <summary>
    /// A row not in Elements is ignored. Otherwise the row is also taken out of every other row's
    /// HierarchyChilds and out of the object selector before its GameObject is destroyed.
    /// </summary>
    public void DeleteHierarchyElement(HierarchyEntry element) {
        if (Elements.Contains(element)) {
            var value = element;
            Elements.Remove(element);
            foreach (var entry in Elements) {
                if (entry.GetEntryChilds().Contains(value)) {
                    entry.HierarchyChilds.Remove(value);
                }
            }

            manager.objSelectorController.RemoveInObjectSelector(element);
            Destroy(element.gameObject);
        }
    }

    public bool VerifyIfAnyEntryIsHover() {
        foreach (var entry in Elements) {
            if (entry.isHoverThisUI()) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first hovered row in Elements order, or null; the selection handlers call it
    /// several times per click.
    /// </summary>
    public HierarchyEntry GetCurrentEntryHover() {
        foreach (var entry in Elements) {
            if (entry.isHoverThisUI()) {
                return entry;
            }
        }

        return null;
    }


    public void OnPointerEnter(PointerEventData eventData) {
        InsideHierarchy = true;
    }

    public void OnPointerExit(PointerEventData eventData) {
        InsideHierarchy = false;
    }

    public bool VerifyIfTheresEntryDragging() {
        foreach (var entry in Elements) {
            if (entry.isDragging) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Handles a drop. When the target has a hovered line, the dragged row moves to that line's
    /// sibling index beside the target, and the model goes under the target model's parent at that
    /// index. When the target reports -1, the row goes into the target's ColapseZone with the
    /// target as its father, and the model goes under the target model.
    /// </summary>
    public void MoveEntryTo() {
        if (currentHoverDragging == null) {
            foreach (var entry in Elements) {
                if (entry.VerifyIfAnyLineIsHover()) {
                    currentHoverDragging = entry;
                    break;
                }
            }
        }

        //MAIN
        if (currentHoverDragging != null && currentDragging != null) {
            if (currentHoverDragging.GetCurrentSiblingIndexInLines() != -1) {
                {
                    currentDragging.MoveEntry(currentHoverDragging.GetCurrentSiblingIndexInLines(),
                        currentHoverDragging.transform.parent, null);
                    NftEditor.instance.assetManager.ParentTo(currentDragging.Model, currentHoverDragging.Model.transform.parent,
                        currentHoverDragging.GetCurrentSiblingIndexInLines());
                    lastHoverDragging = null;
                    Debug.Log("Same Colpase size");
                }
            }
            else {
                Debug.Log("Put in parent -> new colapse size");
                currentDragging.MoveEntry(currentHoverDragging.ColapseZone.transform.childCount - 1,
                    currentHoverDragging.ColapseZone, currentHoverDragging);
                NftEditor.instance.assetManager.ParentTo(currentDragging.Model, currentHoverDragging.Model.transform,
                    currentHoverDragging.ColapseZone.transform.childCount - 1);
                lastHoverDragging = null;
            }
        }
        else if (currentHoverDragging == null) {
            // With no target, a row whose currentRoot is DragTransform returns to its siblingIndex
            // under RootContent and its model goes under editorRoot. Any other row returns to its
            // siblingIndex under currentRoot, and its model keeps its parent, with only the index
            // set.
            if (currentDragging.currentRoot == DragTransform) {
                currentDragging.MoveEntry(currentDragging.siblingIndex, RootContent.transform, null);
                NftEditor.instance.assetManager.ParentTo(currentDragging.Model, NftEditor.instance.editorRoot,
                    currentDragging.siblingIndex);
                Debug.Log("Root");
                lastHoverDragging = null;
            }
            else {
                currentDragging.MoveEntry(currentDragging.siblingIndex, currentDragging.currentRoot, null);
                NftEditor.instance.assetManager.ParentTo(currentDragging.Model, currentDragging.Model.transform.parent,
                    currentDragging.siblingIndex);
                Debug.Log("Root _2");
                lastHoverDragging = null;
            }
        }
        else {
            currentDragging.MoveEntry(currentDragging.siblingIndex, RootContent.transform, null);
            NftEditor.instance.assetManager.ParentTo(currentDragging.Model, NftEditor.instance.editorRoot,
                currentDragging.siblingIndex);
            lastHoverDragging = null;
            Debug.Log("Nada");
        }
    }

    /// <summary>
    /// Turns the drop lines of every row on or off at once.
    /// </summary>
    public void SwitchStateAllLines(bool state) {
        foreach (var entry in Elements) {
            entry.SwitchStateLines(state);
        }
    }

    /// <summary>
    /// Keeps one row's lines lit during a drag: the new target's lines go on, and the previous
    /// target's go off if the target changed. With no target only lastHoverDragging is cleared, and
    /// lines already lit stay as they are.
    /// </summary>
    public void SwitchStateEntryLinea() {
        if (currentHoverDragging != null) {
            if (lastHoverDragging != null) {
                if (lastHoverDragging != currentHoverDragging) {
                    lastHoverDragging.SwitchStateLines(false);
                }
            }

            currentHoverDragging.SwitchStateLines(true);
            lastHoverDragging = currentHoverDragging;
        }
        else {
            lastHoverDragging = null;
        }
    }

    /// <summary>
    /// Does nothing unless a row is being dragged. Numbers the two lines of each direct child row
    /// of RootContent, skipping the dragged row, so one row's Lines[1] shares its number with the
    /// next row's Lines[0]. Example: the rows get 0 and 1, then 1 and 2, then 2 and 3. Each
    /// numbered row needs at least two Lines.
    /// </summary>
    public void SetLinesSiblings() {
        var max = 1;
        if (currentDragging != null) {
            foreach (var VARIABLE in RootContent.transform) {
                var model = ((Transform)VARIABLE).GetComponent<HierarchyEntry>();
                if (model != null && model != currentDragging) {
                    model.Lines[0].SetLineSibling(max - 1);
                    model.Lines[1].SetLineSibling(max);
                    max += 1;
                }
                else {
                    continue;
                }
            }
        }
    }

    public void VerifyIfTheresChildInHierarchy() {
        foreach (var entry in Elements) {
            entry.VerifyIfTheresChilds();
        }
    }

    /// <summary>
    /// Returns the 1-based pre-order position of value among the descendants of editor.editorRoot.
    /// Example: with A and B under editorRoot and A1 under A, A gives 1, A1 gives 2 and B gives 3.
    /// Anything not under editorRoot, editorRoot itself included, gives the descendant count plus
    /// one, which is 4 here.
    /// </summary>
    private int OnHierarchyIndexValue(GameObject value) {
        var index = 0;
        return OnHierarchyIndexValueRecursive(value, editor.editorRoot, index);
    }

    /// <summary>
    /// Each call first counts root, then walks its children in order. A subtree that lacks value
    /// returns index plus its node count, so the loop's index keeps a running count. Tracing A1:
    /// root makes 1, A makes 2, and A1 matches at 2.
    /// </summary>
    private int OnHierarchyIndexValueRecursive(GameObject value, Transform root, int index) {
        index += 1;
        foreach (Transform entry in root) {
            if (entry == value.transform) {
                return index;
            }

            index = OnHierarchyIndexValueRecursive(value, entry, index);
            // Found under this entry: the walk below returned its position, not a count.
            if (value.transform.IsChildOf(entry)) {
                return index;
            }
        }

        return index;
    }

    /// <summary>
    /// Inverse of OnHierarchyIndexValue: finds the transform at that position and returns its row
    /// through the name lookup, or null. Every visited transform recomputes its position with a
    /// full walk, so the cost grows with the square of the tree size.
    /// </summary>
    private HierarchyEntry GetEntryWithIndex(int index) {
        return GetEntryWithIndex_Recursive(index, editor.editorRoot);
    }

    private HierarchyEntry GetEntryWithIndex_Recursive(int index, Transform root, HierarchyEntry send = null) {
        foreach (Transform entry in root) {
            if (index == OnHierarchyIndexValue(entry.gameObject)) {
                return GetCurrentEntryUsingGameobject(entry.gameObject);
            }
            // send carries a row found lower down back up past later siblings, which can't match
            // because positions are unique.
            send = GetEntryWithIndex_Recursive(index, entry, send);
        }

        return send;
    }

    /// <summary>
    /// Returns the midpoint of the range, rounded down: max 6, min 3 gives 4 (4.5), so a position
    /// above it is nearer max.
    /// </summary>
    private double GetCenter(int max, int min) {
        return Math.Floor((max + min) / 2.0);
    }
    
    /// <summary>
    /// Both branches assign modelName; state only decides whether the label is shown.
    /// </summary>
    public void SetLabel(bool state, string modelName = "") {
        if (state) {
            DragLabel.text = modelName;
            DragLabel.gameObject.SetActive(true);
        }
        else {
            DragLabel.text = modelName;
            DragLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Puts the label at the mouse's screen position, given in pixels.
    /// </summary>
    public void MoveDragLabel() {
        DragLabel.gameObject.transform.position = Input.mousePosition;
    }

    /// <summary>
    /// Null-safe wrapper that only changes the row's own selected state, not the editor's locked
    /// objects.
    /// </summary>
    public void HandleSingleLockedSelection(HierarchyEntry entry,bool state) {
        if (entry != null) {
            entry.HandleEntrySelection(state);
        }
    }

    /// <summary>
    /// Plain click. It leaves multi-select, then releases the previous single row's highlight,
    /// gizmo target and locked object. It then selects entry and points the gizmo, tool toggles and
    /// inspector at its model, and the row's position becomes Lower, Middle and Higher, the
    /// Shift-click anchor. A null entry hides the inspector and tools and resets the bounds to 0.
    /// </summary>
    public void HandleSingleSelection(HierarchyEntry entry) {
        // editor is taken from the singleton the first time it is needed; later calls keep that
        // reference.
        if (editor == null && NftEditor.instance != null) {
            editor = NftEditor.instance;
        }

        // HandleDeSelectAll also nulls currentSingleSelected, so the release block below is
        // skipped after a multi-selection.
        if (multipleSelection) {
            HandleDeSelectAll();
        }


        if (currentSingleSelected != null) {
            currentSingleSelected.HandleEntrySelection(false);
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(null);
            editor.HandleSelectionManager.HandleOneSelection(currentSingleSelected.linkedGameobject, false);
            currentSingleSelected = null;
        }

        if (entry != null) {
            entry.HandleEntrySelection(true);
            currentSingleSelected = entry;
            editor.HandleSelectionManager.HandleOneSelection(currentSingleSelected.linkedGameobject, true);
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(currentSingleSelected.Model);
            NftEditor.instance.toggleManager.NextToogle(editor.editorGyzmo._currentGizmoType);
            NftEditor.instance.toggleManager.HideShowTranslateRotateScaleTools(true);
            NftEditor.instance.Inspector.ChangeModel(currentSingleSelected.Model);
            MiddleSelected = LowerSelected = HigherSelected = OnHierarchyIndexValue(currentSingleSelected.Model);
        }
        else {
            currentSingleSelected = null;
            NftEditor.instance.Inspector.HideInspector(false);
            NftEditor.instance.toggleManager.ShowHideBorder(null);
            NftEditor.instance.toggleManager.HideShowTranslateRotateScaleTools(false);
            MiddleSelected = LowerSelected = HigherSelected = 0;
        }
    }

    /// <summary>
    /// Marks every row selected and lists each one once; the editor's locked objects and the
    /// position bounds are left unchanged. With no rows, multipleSelection keeps its old value
    /// because it is set inside the loop.
    /// </summary>
    public void HandleSelectAll() {
        foreach (var entry in Elements) {
            if (!ListOfCurrentSelected.Contains(entry)) {
                entry.HandleEntrySelection(true);
                ListOfCurrentSelected.Add(entry);
            }

            multipleSelection = true;
        }
    }

    /// <summary>
    /// Clears only the rows' selected state, the list and the flags; the position bounds and the
    /// editor's locked objects stay as they are. Iterating a copy keeps the foreach valid if
    /// HandleEntrySelection changes ListOfCurrentSelected, which would otherwise throw.
    /// </summary>
    public void HandleDeSelectAll() {
        if (ListOfCurrentSelected.Count > 0) {
            var saveList = new List<HierarchyEntry>(ListOfCurrentSelected);
            if (saveList == null) return;
            foreach (var entry in saveList) {
                entry.HandleEntrySelection(false);
            }

            ListOfCurrentSelected.Clear();
            multipleSelection = false;
            currentSingleSelected = null;
        }
    }

    /// <summary>
    /// Shift-click. It needs the pointer inside the panel, an anchor in currentSingleSelected and a
    /// hovered row. The locked list is copied first so the command can hold the before and after
    /// states. An unselected row under the pointer grows the range toward it, and a selected one
    /// shrinks the range to end there. MiddleSelected is never changed here.
    /// </summary>
    public void HandleMultipleIndexSelection() {
        if (!InsideHierarchy) return;
        if (currentSingleSelected != null && GetCurrentEntryHover() != null) {
            var CurrentIndexOfHoverObject = OnHierarchyIndexValue(GetCurrentEntryHover().Model);
            // These logs map the position back to a model with GetEntryWithIndex, which is another
            // walk of the whole tree.
            Debug.Log("Index -> " + OnHierarchyIndexValue(GetCurrentEntryHover().Model));
            Debug.Log("Model -> " + GetEntryWithIndex(CurrentIndexOfHoverObject).Model.name);

            editor.HandleSelectionManager.LastListSelectedLinkedObj =
                editor.HandleSelectionManager.LockedObjectList.ToList();
            // Example: with an anchor at 3 (all bounds 3), a Shift-click on 6 takes the first
            // branch, adds positions 3 to 6 and sets Higher to 6. A later Shift-click on the
            // unselected 1 adds 1 to 3 and sets Lower to 1.
            if (!ListOfCurrentSelected.Contains(GetCurrentEntryHover())) {
                if (CurrentIndexOfHoverObject > MiddleSelected) {
                    if (CurrentIndexOfHoverObject > HigherSelected) {
                        // Bounds are hierarchy positions minus one, compared with each transform's
                        // own position minus one; skip = true keeps editorRoot itself out of the range.
                        HigherThenLockedAdd(editor.editorRoot,HigherSelected-1,CurrentIndexOfHoverObject-1,true);
                        currentSingleSelected = GetCurrentEntryHover();
                        multipleSelection = true;
                        HigherSelected = CurrentIndexOfHoverObject;
                    }
                    else {
                        // Between Middle and Higher but not selected: positions from the hovered
                        // one up to Higher are added, and Higher is kept.
                        LowerThenLockedAdd(editor.editorRoot,HigherSelected-1,CurrentIndexOfHoverObject-1,true);
                        currentSingleSelected = GetCurrentEntryHover();
                        multipleSelection = true;
                    }
                }
                //Lower
                else if (CurrentIndexOfHoverObject < LowerSelected) {
                    LowerThenLockedAdd(editor.editorRoot,LowerSelected-1,CurrentIndexOfHoverObject-1,true);
                    currentSingleSelected = GetCurrentEntryHover();
                    multipleSelection = true;
                    LowerSelected = CurrentIndexOfHoverObject;
                }
                else {
                    // Between Lower and Middle but not selected: positions from Lower up to the
                    // hovered one are added, and Lower is kept.
                    HigherThenLockedAdd(editor.editorRoot,LowerSelected-1,CurrentIndexOfHoverObject-1,true);
                    currentSingleSelected = GetCurrentEntryHover();
                    multipleSelection = true;
                }
            }
            else {
                // Shrinking example: with Middle 3 and Higher 6, a Shift-click on the selected 5
                // removes only position 6 and sets Higher to 5. With Lower 1, a click on the
                // selected 2 removes position 1 and sets Lower to 2.
                if (CurrentIndexOfHoverObject > MiddleSelected) {
                    if (CurrentIndexOfHoverObject < HigherSelected) {
                        LowerThenLockedRemove(editor.editorRoot,HigherSelected-1,CurrentIndexOfHoverObject-1,true);
                        HigherSelected = CurrentIndexOfHoverObject;
                    }
                }
                else {
                    if (CurrentIndexOfHoverObject > LowerSelected) {
                        HigherThenLockedRemove(editor.editorRoot,LowerSelected-1,CurrentIndexOfHoverObject-1,true);
                        LowerSelected = CurrentIndexOfHoverObject;
                    }
                }
            }
            //EXECUTE   
            editor.HandleSelectionManager.CreateMiddlePointFromLockedList();
            editor.HandleSelectionManager.CurrentListSelectedLinkedObj =
                editor.HandleSelectionManager.LockedObjectList.ToList();
            MultipleSelectCommand select = new MultipleSelectCommand();
            select.InitializeCommand(editor.HandleSelectionManager.CurrentListSelectedLinkedObj,
                editor.HandleSelectionManager.LastListSelectedLinkedObj);
            CommandManager.SavedExecutedCommand(select);
        }
    }

    /// <summary>
    /// Walks father and every descendant in pre-order and selects, as a row and as a locked object,
    /// each unlisted row whose position minus one lies in lowerIndex..higherIndex inclusive. skip
    /// leaves out only the first node. Every subtree is walked in full, and each node recomputes
    /// its position with a full tree walk.
    /// </summary>
    private void HigherThenLockedAdd(Transform father, int lowerIndex, int higherIndex, bool skip = false) {
        if ((OnHierarchyIndexValue(father.gameObject) - 1) >= lowerIndex && (OnHierarchyIndexValue(father.gameObject) - 1) <= higherIndex && !skip &&
            !ListOfCurrentSelected.Contains(GetCurrentEntryUsingGameobject(father.gameObject))) {
            HandleSingleLockedSelection(GetCurrentEntryUsingGameobject(father.gameObject), true);
            editor.HandleSelectionManager.HandleOneSelection(editor.linkedManager.getLinkedGameobjectFromGameobject(father.gameObject), true);
        }

        foreach (Transform child in father) {
            HigherThenLockedAdd(child, lowerIndex, higherIndex, false);
        }
    }
    /// <summary>
    /// Deselects listed rows whose position minus one runs from baseIndex up to but not including
    /// higherIndex, unlocks their objects and removes them from the list, so the row at higherIndex
    /// stays selected.
    /// </summary>
    private void HigherThenLockedRemove(Transform father, int baseIndex, int higherIndex, bool skip = false) {
        if (ListOfCurrentSelected.Contains(GetCurrentEntryUsingGameobject(father.gameObject)) &&
            (OnHierarchyIndexValue(father.gameObject) - 1) >= baseIndex &&
            (OnHierarchyIndexValue(father.gameObject) - 1) < higherIndex && !skip) {
            HandleSingleLockedSelection(GetCurrentEntryUsingGameobject(father.gameObject), false);
            editor.HandleSelectionManager.HandleOneSelection(
                editor.linkedManager.getLinkedGameobjectFromGameobject(father.gameObject), false);
            if (ListOfCurrentSelected.Contains(GetCurrentEntryUsingGameobject(father.gameObject))) {
                ListOfCurrentSelected.Remove(GetCurrentEntryUsingGameobject(father.gameObject));
            }
            
        }
        foreach (Transform child in father) {
            HigherThenLockedRemove(child, baseIndex, higherIndex, false);
        }
    }
    /// <summary>
    /// Selects rows whose position minus one runs from LowerIndex up to baseIndex inclusive, then
    /// locks their objects and lists them; rows that are already listed are left alone.
    /// </summary>
    private void LowerThenLockedAdd(Transform father, int baseIndex, int LowerIndex, bool skip = false) {
        if ( !ListOfCurrentSelected.Contains(GetCurrentEntryUsingGameobject(father.gameObject)) && (OnHierarchyIndexValue(father.gameObject) - 1) <= baseIndex && (OnHierarchyIndexValue(father.gameObject) - 1) >= LowerIndex && !skip) {
            HandleSingleLockedSelection(GetCurrentEntryUsingGameobject(father.gameObject), true);
            editor.HandleSelectionManager.HandleOneSelection(editor.linkedManager.getLinkedGameobjectFromGameobject(father.gameObject), true);
            if (!ListOfCurrentSelected.Contains(GetCurrentEntryUsingGameobject(father.gameObject))) {
                ListOfCurrentSelected.Add(GetCurrentEntryUsingGameobject(father.gameObject));
            }
        }

       

        foreach (Transform child in father) {
            LowerThenLockedAdd(child, baseIndex, LowerIndex, false);
        }
    }
    /// <summary>
    /// Deselects listed rows whose position minus one is above LowerIndex and at most baseIndex, so
    /// the row at LowerIndex stays selected, and unlocks and unlists them.
    /// </summary>
    private void LowerThenLockedRemove(Transform father, int baseIndex, int LowerIndex, bool skip = false) {
        if (ListOfCurrentSelected.Contains(GetCurrentEntryUsingGameobject(father.gameObject)) &&
            (OnHierarchyIndexValue(father.gameObject) - 1) <= baseIndex && (OnHierarchyIndexValue(father.gameObject) - 1) > LowerIndex && !skip) {
            HandleSingleLockedSelection(GetCurrentEntryUsingGameobject(father.gameObject), false);
            editor.HandleSelectionManager.HandleOneSelection(
                editor.linkedManager.getLinkedGameobjectFromGameobject(father.gameObject), false);
            if (ListOfCurrentSelected.Contains(GetCurrentEntryUsingGameobject(father.gameObject))) {
                ListOfCurrentSelected.Remove(GetCurrentEntryUsingGameobject(father.gameObject));
            }
        }

        foreach (Transform child in father) {
            LowerThenLockedRemove(child, baseIndex, LowerIndex, false);
        }
    }

    /// <summary>
    /// Ctrl-click toggles only the hovered row, needs no anchor, and saves the change as a
    /// MultipleSelectCommand just as Shift-click does.
    /// </summary>
    private void HandleSingleControlSelection() {
        if (!InsideHierarchy) return;
        // As in HandleSingleSelection, since a Ctrl-click can come before any plain click.
        if (editor == null && NftEditor.instance != null) {
            editor = NftEditor.instance;
        }
        if (GetCurrentEntryHover() != null) {
            var CurrentIndexOfHoverObject = OnHierarchyIndexValue(GetCurrentEntryHover().Model);
            HierarchyEntry currentHoverEntry = GetCurrentEntryHover();
            Debug.Log("Index -> " + OnHierarchyIndexValue(GetCurrentEntryHover().Model));
            Debug.Log("Model -> " + GetEntryWithIndex(CurrentIndexOfHoverObject).Model.name);

            editor.HandleSelectionManager.LastListSelectedLinkedObj =
                editor.HandleSelectionManager.LockedObjectList.ToList();

            if (!ListOfCurrentSelected.Contains(GetCurrentEntryHover())) {
                HandleSingleLockedSelection(GetCurrentEntryUsingGameobject(currentHoverEntry.Model), true);
                editor.HandleSelectionManager.HandleOneSelection(
                    editor.linkedManager.getLinkedGameobjectFromGameobject(currentHoverEntry.Model), true);
                // HandleEntrySelection has already added it when it was not selected.
                if (!ListOfCurrentSelected.Contains(GetCurrentEntryUsingGameobject(currentHoverEntry.Model)))
                    ListOfCurrentSelected.Add(GetCurrentEntryUsingGameobject(currentHoverEntry.Model));

                // With exactly one entry selected, all three indices are taken from the hovered
                // entry, which then becomes currentSingleSelected.
                if (ListOfCurrentSelected.Count == 1) //Caso seja apenas 1 deixamos para ser Unico
                {
                    HigherSelected = LowerSelected = MiddleSelected =
                        CurrentIndexOfHoverObject = OnHierarchyIndexValue(currentHoverEntry.Model);
                    currentSingleSelected = currentHoverEntry;
                }
                else {
                    //Gets the higher index value
                    if (CurrentIndexOfHoverObject > HigherSelected) {
                        // Example: with Lower 3 and Higher 6, a Ctrl-click on 8 sets Higher to 8,
                        // and Middle then becomes 5.
                        HigherSelected = CurrentIndexOfHoverObject;
                    }
                    else if (CurrentIndexOfHoverObject < LowerSelected) {
                        LowerSelected = CurrentIndexOfHoverObject;
                    }

                    // The middle is recomputed from the new bounds, e.g. Higher 6 and Lower 3 give
                    // 4.
                    MiddleSelected = (int)GetCenter(HigherSelected, LowerSelected);
                    multipleSelection = true;
                }
            }
            else {
                // Removing: the row loses its highlight, its lock and its list place. Bounds here
                // only ever widen, so removing an end row leaves Lower and Higher where they were
                // and only Middle is recomputed.
                HandleSingleLockedSelection(GetCurrentEntryUsingGameobject(currentHoverEntry.Model), false);
                editor.HandleSelectionManager.HandleOneSelection(
                    editor.linkedManager.getLinkedGameobjectFromGameobject(currentHoverEntry.Model), false);

                ListOfCurrentSelected.Remove(GetCurrentEntryUsingGameobject(currentHoverEntry.Model));

                if (ListOfCurrentSelected.Count == 0)
                {
                    // When the last row is removed, the bounds go back to 0, while
                    // currentSingleSelected keeps its value.
                    MiddleSelected = LowerSelected = HigherSelected = 0;
                }
                else
                {
                    //Gets the higher index value
                    if (CurrentIndexOfHoverObject > HigherSelected)
                    {
                        HigherSelected = CurrentIndexOfHoverObject;
                    }
                    else if(CurrentIndexOfHoverObject< LowerSelected)
                    {
                        LowerSelected = CurrentIndexOfHoverObject;
                    }

                    MiddleSelected = (int) GetCenter(HigherSelected, LowerSelected);
                    multipleSelection = true;
                }
                
            }

            // Same saving step as at the end of HandleMultipleIndexSelection.
            editor.HandleSelectionManager.CreateMiddlePointFromLockedList();
            editor.HandleSelectionManager.CurrentListSelectedLinkedObj =
                editor.HandleSelectionManager.LockedObjectList.ToList();
            MultipleSelectCommand select = new MultipleSelectCommand();
            select.InitializeCommand(editor.HandleSelectionManager.CurrentListSelectedLinkedObj,
                editor.HandleSelectionManager.LastListSelectedLinkedObj);
            CommandManager.SavedExecutedCommand(select);
        }
    }
    }
