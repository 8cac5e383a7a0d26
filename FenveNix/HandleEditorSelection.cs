/*
 * Keeps track of which linked scene models are selected in the editor, outlines them, and keeps
 * the gizmo, inspector, tool toggles and hierarchy in step with that choice. LockedObjectList is
 * the shared selection state. Single picks go through HandleLockedModelSelection and
 * HandleSingleSelection, while group picks go through MultipleSelection or HandleAllModelSelection
 * into HandleMultipleTransform. For a group, a pivot is spawned at the models' average position,
 * and each model is constrained to an invisible copy parented to that pivot, so moving the pivot
 * moves them all. User-driven changes snapshot the list before and after into a
 * MultipleSelectCommand, and HandleMultipleSelectCommand and HandleMultipleCommand reapply such
 * states.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FenveNix.UI;

using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Events;
using DG.Tweening;

public class HandleEditorSelection : MonoBehaviour
{

	[SerializeField] private NftEditor editor;
	[SerializeField] private LinkedObjectManager linkedManager;


	/// <summary>
	/// Instantiated as the group pivot under editorRoot's parent, so the pivot is never one of
	/// editorRoot's own children.
	/// </summary>
	[SerializeField] private GameObject MiddlePointPrefab;

	/// <summary>
	/// Anchor of the selection: set when HandleSingleSelection adds an object. MultipleSelection
	/// does nothing while it is null.
	/// </summary>
	public LinkedGameObject lockedSelectedObject;
	/// <summary>
	/// Last object given a hover outline. It is not cleared when hover leaves, so it stays the
	/// target that MultipleSelection adds or removes.
	/// </summary>
	public LinkedGameObject _hoveredObject;
	public LinkedGameObject _lastHoveredObject;

	/// <summary>
	/// Current selection. Every add path checks Contains first, so an object appears at most once.
	/// </summary>
	public List<LinkedGameObject> LockedObjectList;
	/// <summary>
	/// Mesh-less copies made by PrepareModelToMove that the models are constrained to. They are
	/// reparented under MiddlePoint and destroyed with it.
	/// </summary>
	public List<GameObject> InMiddlePointObjectList;

	/// <summary>
	/// True while a group pivot exists; single-selection handlers then tear the whole group down
	/// first.
	/// </summary>
	bool multipleSelection = false;

	public GameObject MiddlePoint;

	LinkedGameObject LastSelectedLinkedObj;
	LinkedGameObject CurrentSelectedLinkedObj;

	/// <summary>
	/// Selection snapshots taken before and after a change, passed to MultipleSelectCommand as the
	/// new and previous state.
	/// </summary>
	public List<LinkedGameObject> LastListSelectedLinkedObj = new List<LinkedGameObject>();
	public List<LinkedGameObject> CurrentListSelectedLinkedObj = new List<LinkedGameObject>();

	void Start()
	{
		// Both InteractionManager events route here: one selects every linked model, the other
		// toggles the hovered model in the group.
		InteractionManager.instance.OnPressControlA.AddListener(HandleAllModelSelection);
		InteractionManager.instance.OnPressShiftClick.AddListener(HandleMultipleSelectionEditor);
	}

	public void DeleteModel()
	{
		if (GarageManager.instance.UIisBeingUsed)
		{
			return;
		}
		if (editor._currentEditorMode != NftEditor.NftEditorMode.Editor)
		{
			return;
		}

		if (editor.cantUseShortcuts)
		{
			return;
		}

		// Does nothing when nothing is selected.
		if (LockedObjectList.Count > 0)
		{
			Debug.Log("delete this locked Selected");
			HoverController.LockElement = true;
			foreach (LinkedGameObject obj in LockedObjectList)
			{
				HoverController.Unselect(editor.hierarchyManager.GetCurrentHierarchyEntry(obj)?.hoverElement);
			}
			// Runs while LockedObjectList is still non-empty, because DestroyMiddlePoint only
			// disables the models' constraints in that case.
			DestroyMiddlePoint();
			editor.assetManager.DeleteModel(LockedObjectList, false);
			lockedSelectedObject = null;
			ForceHideModelSelection();
			editor.toggleManager.ShowHideBorder(null);
			editor.Inspector.HideInspector(false);
		}

	}


	/// <summary>
	/// Same flow as HandleLockedModelSelection but with none of its mode, UI-hover, gizmo or
	/// shortcut guards, so it always applies the change.
	/// </summary>
	public void HandleLockedObjForced(LinkedGameObject objectSelected)
	{
		// Nothing selected before and nothing chosen now means no state change, so no undo command
		// is recorded.
		bool viewbuttons = false;
		if (LockedObjectList.Count == 0 && objectSelected == null)
		{
			viewbuttons = true;
		}


		// Snapshot taken before any change, so the command can restore it.
		LastListSelectedLinkedObj = LockedObjectList.ToList();
		bool done = false;
		if (multipleSelection)
		{
			HandleAllModelDeSelection();
			done = true;
		}

		if (lockedSelectedObject != null)
		{
			HandleSingleSelection(false, lockedSelectedObject);

			CurrentSelectedLinkedObj = null;
		}
		else if (objectSelected != null)
		{
			LastSelectedLinkedObj = null;
			CurrentSelectedLinkedObj = null;
		}

		if (objectSelected != null)
		{
			Debug.Log("Locked");
			HandleSingleSelection(true, objectSelected);
			CurrentSelectedLinkedObj = objectSelected;
			editor.editorGyzmo.SetObjectBeingEdited(objectSelected.LinkedObject);

			editor.toggleManager.NextToogle(editor.editorGyzmo._currentGizmoType);
			editor.toggleManager.HideShowTranslateRotateScaleTools(true);

			editor.Inspector.ChangeModel(objectSelected.LinkedObject);
			done = true;

		}
		else
		{
			HandleSingleSelection(true, null);
			CurrentSelectedLinkedObj = null;
			editor.cantUseShortcuts = false;
			editor.Inspector.HideInspector(false);
			editor.toggleManager.ShowHideBorder(null);
			editor.toggleManager.HideShowTranslateRotateScaleTools(false);
			lockedSelectedObject = null;
			done = true;

		}

		if (viewbuttons)
		{
			return;
		}
		// done is true on every path that reaches here, so each call past the viewbuttons check
		// records a command.
		if (done)
		{

			CurrentListSelectedLinkedObj = LockedObjectList.ToList();
			MultipleSelectCommand command = new MultipleSelectCommand();
			command.InitializeCommand(CurrentListSelectedLinkedObj, LastListSelectedLinkedObj);
			CommandManager.SavedExecutedCommand(command);

			done = false;
		}

	}
	/// <summary>
	/// Picks objectSelected as the only selected model, or clears the selection when it is null.
	/// For example, with A selected, clicking B snapshots [A], removes A, adds B, points the gizmo
	/// and inspector at B and records [B] against [A].
	/// </summary>
	public void HandleLockedModelSelection(LinkedGameObject objectSelected)
	{
		if (editor._currentEditorMode != NftEditor.NftEditorMode.Editor)
		{
			return;
		}

		if (editor._isPointerHoveringUIThisFrame)
		{
			return;
		}

		// The implicit bool of a Unity object is false for null or destroyed objects, so a click
		// on empty space during a gizmo drag does not clear the selection.
		if (editor.editorGyzmo.IsBeingInteracted && !objectSelected)
		{
			return;
		}

		if (editor.cantUseShortcuts)
		{
			return;
		}

		bool viewbuttons = false;
		if (LockedObjectList.Count == 0 && objectSelected == null)
		{
			viewbuttons = true;
		}


		LastListSelectedLinkedObj = LockedObjectList.ToList();
		bool done = false;
		if (multipleSelection)
		{
			HandleAllModelDeSelection();
			done = true;
		}

		// The old anchor is removed first so that only the new object remains locked.
		if (lockedSelectedObject != null)
		{
			HandleSingleSelection(false, lockedSelectedObject);

			CurrentSelectedLinkedObj = null;
		}
		else if (objectSelected != null)
		{
			LastSelectedLinkedObj = null;
			CurrentSelectedLinkedObj = null;
		}

		if (objectSelected != null)
		{
			Debug.Log("Locked");
			HandleSingleSelection(true, objectSelected);
			CurrentSelectedLinkedObj = objectSelected;
			editor.editorGyzmo.SetObjectBeingEdited(objectSelected.LinkedObject);

			editor.toggleManager.NextToogle(editor.editorGyzmo._currentGizmoType);
			editor.toggleManager.HideShowTranslateRotateScaleTools(true);

			editor.Inspector.ChangeModel(objectSelected.LinkedObject);
			done = true;

		}
		else
		{
			// A null argument makes HandleSingleSelection un-outline and clear every locked
			// object.
			HandleSingleSelection(true, null);
			CurrentSelectedLinkedObj = null;
			editor.cantUseShortcuts = false;
			editor.Inspector.HideInspector(false);
			editor.toggleManager.ShowHideBorder(null);
			editor.toggleManager.HideShowTranslateRotateScaleTools(false);
			lockedSelectedObject = null;
			done = true;

		}

		if (viewbuttons)
		{
			return;
		}
		if (done)
		{

			CurrentListSelectedLinkedObj = LockedObjectList.ToList();
			MultipleSelectCommand command = new MultipleSelectCommand();
			command.InitializeCommand(CurrentListSelectedLinkedObj, LastListSelectedLinkedObj);
			CommandManager.SavedExecutedCommand(command);

			done = false;
		}

	}

	/// <summary>
	/// Moves the hover outline from the previous hovered object to objectSelected, never touching
	/// locked objects, whose outline shows their selection.
	/// </summary>
	public void HandleModelHover(LinkedGameObject objectSelected)
	{
		if (editor._currentEditorMode == NftEditor.NftEditorMode.Editor)
		{
			// Returns only when a gizmo drag is in progress, there is no object under the pointer,
			// and the gizmo itself is not hovered.
			if (editor.editorGyzmo.IsBeingInteracted && !objectSelected && !editor.editorGyzmo._isHovered)
			{
				return;
			}

			//NormalOutline
			if (!LockedObjectList.Contains(_hoveredObject) && _hoveredObject != null)
			{
				editor.outlineManager.SwitchOutlineState(_hoveredObject.gameObject, false);
			}
			// A null argument leaves _hoveredObject as it was.
			if (!LockedObjectList.Contains(objectSelected) && objectSelected != null)
			{
				editor.outlineManager.SwitchOutlineState(objectSelected.gameObject, true);
				_hoveredObject = objectSelected;
			}

		}

		if (editor.cantUseShortcuts)
		{
			return;
		}

		//NormalOutline
		if (!LockedObjectList.Contains(_hoveredObject) && _hoveredObject != null)
		{
			editor.outlineManager.SwitchOutlineState(_hoveredObject.gameObject, false);
		}
		if (!LockedObjectList.Contains(objectSelected) && objectSelected != null)
		{
			editor.outlineManager.SwitchOutlineState(objectSelected.gameObject, true);
			_hoveredObject = objectSelected;
		}

	}

	/// <summary>
	/// Null clears the whole selection. Otherwise true adds the object and makes it the anchor, and
	/// false removes it and drops the anchor. The hierarchy view is not updated here.
	/// </summary>
	public void HandleSingleSelection(bool state, LinkedGameObject objectSelected)
	{

		if (objectSelected == null)
		{
			foreach (LinkedGameObject obj in LockedObjectList)
			{
				editor.outlineManager.SwitchOutlineState(obj.gameObject, false);
			}
			LockedObjectList.Clear();
			lockedSelectedObject = null;
		}
		else
		{
			if (state == true)
			{

				if (!LockedObjectList.Contains(objectSelected))
				{
					editor.outlineManager.SwitchOutlineState(objectSelected.gameObject, true);
					LockedObjectList.Add(objectSelected);
					lockedSelectedObject = objectSelected;
				}
			}
			else
			{
				if (LockedObjectList.Contains(objectSelected))
				{
					editor.outlineManager.SwitchOutlineState(objectSelected.gameObject, false);
					LockedObjectList.Remove(objectSelected);
					lockedSelectedObject = null;
				}
			}
		}
	}

	/// <summary>
	/// Unlike HandleSingleSelection, this sets the outline even when list membership does not
	/// change and never touches lockedSelectedObject, so the group keeps its anchor.
	/// </summary>
	public void HandleOneSelection(LinkedGameObject objectSelected, bool state)
	{
		if (objectSelected != null)
		{
			editor.outlineManager.SwitchOutlineState(objectSelected.gameObject, state);
			if (state == true)
			{
				if (!LockedObjectList.Contains(objectSelected))
				{
					LockedObjectList.Add(objectSelected);
				}
			}
			else
			{
				if (LockedObjectList.Contains(objectSelected))
				{
					LockedObjectList.Remove(objectSelected);
				}
			}
		}
	}

	/// <summary>
	/// Adds every linked model to the selection and then regroups under a new pivot.
	/// lockedSelectedObject is left unchanged.
	/// </summary>
	public void HandleAllModelSelection()
	{

		foreach (LinkedGameObject obj in linkedManager.GetLinkedList())
		{
			editor.outlineManager.SwitchOutlineState(obj.gameObject, true);
			if (!LockedObjectList.Contains(obj))
			{
				LockedObjectList.Add(obj);
			}
		}

		CreateMiddlePointFromLockedList();
	}

	public void HandleAllModelDeSelection()
	{
		if (LockedObjectList.Count > 0)
		{
			// Iterates a copy so the loop is unaffected if the hierarchy call changes
			// LockedObjectList.
			foreach (LinkedGameObject obj in new List<LinkedGameObject>(LockedObjectList))  
			{
				editor.outlineManager.SwitchOutlineState(obj.gameObject, false);
				editor.hierarchyManager.GetCurrentHierarchyEditor().HandleSingleLockedSelection(editor.hierarchyManager.GetCurrentHierarchyEditor().GetCurrentEntryUsingGameobject(obj.LinkedObject.gameObject), false);
			}
			// A null list only destroys the pivot. It runs before Clear so that DestroyMiddlePoint
			// still sees a non-empty list and disables the constraints.
			HandleMultipleTransform(null);
			LockedObjectList.Clear();
			multipleSelection = false;
			lockedSelectedObject = null;
		}
	}

	/// <summary>
	/// Un-outlines only the anchor, then resets shortcuts, inspector, border and transform tools to
	/// their no-selection state.
	/// </summary>
	public void ForceHideModelSelection()
	{
		if (lockedSelectedObject != null)
		{
			editor.outlineManager.SwitchOutlineState(lockedSelectedObject.gameObject, false);
		}
		lockedSelectedObject = null;
		if (lockedSelectedObject != null)
		{
			editor.outlineManager.SwitchOutlineState(lockedSelectedObject.gameObject, false);
		}
		lockedSelectedObject = null;
		editor.cantUseShortcuts = false;
		editor.Inspector.HideInspector(false);
		editor.toggleManager.ShowHideBorder(null);
		editor.toggleManager.HideShowTranslateRotateScaleTools(false);
	}




	/// <summary>
	/// A null objs only removes the current pivot. Otherwise the old pivot is replaced, so at most
	/// one exists.
	/// </summary>
	public void HandleMultipleTransform(List<LinkedGameObject> objs)
	{
		DestroyMiddlePoint();
		if (objs != null)
		{
			MiddlePoint = CreateMiddlePoint(objs);
			// parent everything to the middlePoint

			foreach (LinkedGameObject obj in objs)
			{
				// Only models whose parent is editorRoot get a copy. Deeper children follow their
				// own parent.
				if (obj.LinkedObject.transform.parent == editor.editorRoot)
				{
					PrepareModelToMove(obj.LinkedObject);

				}
			}
			// The copies move with the pivot, and the models' constraints carry each model along
			// with its copy.
			foreach (var obj in InMiddlePointObjectList)
			{
				obj.transform.parent = MiddlePoint.transform;
			}
			editor.editorGyzmo.SetObjectBeingEdited(MiddlePoint);
			editor.Inspector.ChangeModel(MiddlePoint);


			multipleSelection = true;
		}


	}



	/// <summary>
	/// The copy is made under editorRoot like the model, so it starts at the model's pose and the
	/// zero-offset constraints do not make the model jump.
	/// </summary>
	private void PrepareModelToMove(GameObject model)
	{
		if (model == null)
		{
			return;
		}
		GameObject inMiddlePointObject = GameObject.Instantiate(model, editor.editorRoot.transform);

		InMiddlePointObjectList.Add(inMiddlePointObject);
		// Removing the renderer and filter from the copy's root keeps the copy from being drawn
		// over the model.
		GameObject.Destroy(inMiddlePointObject.GetComponent<MeshRenderer>());
		GameObject.Destroy(inMiddlePointObject.GetComponent<MeshFilter>());


		// A model grouped before already has a constraint. Its first source, a copy from an
		// earlier grouping, is swapped for the new copy. A weight of 1 makes the model follow that
		// copy fully.
		if (model.GetComponent<ParentConstraint>() != null)
		{
			ParentConstraint a = model.GetComponent<ParentConstraint>();
			a.enabled = true;
			a.RemoveSource(0);
			a.AddSource(new ConstraintSource() { sourceTransform = inMiddlePointObject.transform, weight = 1f });
			a.constraintActive = true;
		}
		else
		{
			ParentConstraint a = model.AddComponent<ParentConstraint>();
			a.enabled = true;
			a.AddSource(new ConstraintSource() { sourceTransform = inMiddlePointObject.transform, weight = 1f });
			a.constraintActive = true;
		}


		// Scale follows the copy as well, so scaling the pivot resizes every grouped model.
		if (model.GetComponent<ScaleConstraint>() != null)
		{
			ScaleConstraint a = model.GetComponent<ScaleConstraint>();
			a.enabled = true;
			a.RemoveSource(0);
			a.AddSource(new ConstraintSource() { sourceTransform = inMiddlePointObject.transform, weight = 1f });
			a.constraintActive = true;
		}
		else
		{
			ScaleConstraint a = model.AddComponent<ScaleConstraint>();
			a.enabled = true;
			a.AddSource(new ConstraintSource() { sourceTransform = inMiddlePointObject.transform, weight = 1f });
			a.constraintActive = true;
		}
	}


	/// <summary>
	/// Disabling the constraints stops the copies from driving the models, so each model keeps the
	/// pose it reached while grouped.
	/// </summary>
	public void DestroyMiddlePoint()
	{
		if (MiddlePoint != null)
		{


			if (LockedObjectList.Count > 0)
			{
				// Looks only at direct children of editorRoot. The pivot sits under editorRoot's
				// parent, so it is not among them.
				foreach (Transform obj in editor.editorRoot.transform)
				{
					if (obj.GetComponent<ParentConstraint>() != null)
					{
						obj.GetComponent<ParentConstraint>().enabled = false;
					}

					if (obj.GetComponent<ScaleConstraint>() != null)
					{
						obj.GetComponent<ScaleConstraint>().enabled = false;
					}
				}
				InMiddlePointObjectList.Clear();
			}


			// Destroying the pivot also destroys the copies parented under it.
			Destroy(MiddlePoint.gameObject);
		}
	}

	public void CreateMiddlePointFromLockedList()
	{
		HandleMultipleTransform(LockedObjectList);
	}

	/// <summary>
	/// Each axis is averaged separately. For example, objects at (0,0,0) and (2,4,6) give a pivot
	/// at (1,2,3).
	/// </summary>
	private GameObject CreateMiddlePoint(List<LinkedGameObject> objs)
	{

		Vector3 totalPos = Vector3.zero;
		foreach (LinkedGameObject obj in objs)
		{
			totalPos += obj.transform.position;
		}
		Vector3 newWorldPos = new Vector3();



		newWorldPos = Vector3.zero;
		newWorldPos.x = totalPos.x / objs.Count;
		newWorldPos.y = totalPos.y / objs.Count;
		newWorldPos.z = totalPos.z / objs.Count;

		GameObject point = GameObject.Instantiate(MiddlePointPrefab, editor.editorRoot.transform.parent);
		point.transform.position = newWorldPos;
		return point;

	}

	/// <summary>
	/// Returns the editor to an empty selection and empties both undo snapshots.
	/// </summary>
	public void ResetHandleEditor()
	{
		if (MiddlePoint != null)
		{
			DestroyMiddlePoint();
		}

		HandleAllModelDeSelection();
		LockedObjectList.Clear();
		CurrentListSelectedLinkedObj.Clear();
		CurrentSelectedLinkedObj = null;
		LastListSelectedLinkedObj.Clear();
		LastSelectedLinkedObj = null;
		editor.Inspector.HideInspector(false);
		editor.toggleManager.HideShowTranslateRotateScaleTools(false);
	}

	/// <summary>
	/// Toggles _hoveredObject in or out of the group and records the change as a command. It needs
	/// an anchor already selected.
	/// </summary>
	public void MultipleSelection()
	{
		if (lockedSelectedObject != null && _hoveredObject != null)
		{
			LastListSelectedLinkedObj = LockedObjectList.ToList();
			if (!LockedObjectList.Contains(_hoveredObject))
			{
				HandleOneSelection(_hoveredObject, true);

				// Count is the size after the add: one object is shown in the inspector directly,
				// while several only keep the transform tools visible.
				if (LockedObjectList.Count == 1)
				{
					editor.toggleManager.NextToogle(editor.editorGyzmo._currentGizmoType);
					editor.toggleManager.HideShowTranslateRotateScaleTools(true);
					editor.Inspector.ChangeModel(_hoveredObject.LinkedObject);
				}
				else if (LockedObjectList.Count > 1)
				{
					editor.toggleManager.NextToogle(editor.editorGyzmo._currentGizmoType);
					editor.toggleManager.HideShowTranslateRotateScaleTools(true);
				}

				editor.hierarchyManager.GetCurrentHierarchyEditor().HandleSingleLockedSelection(editor.hierarchyManager.GetCurrentHierarchyEntry(_hoveredObject.LinkedObject), true);
				CurrentListSelectedLinkedObj = LockedObjectList.ToList();
				MultipleSelectCommand command = new MultipleSelectCommand();
				command.InitializeCommand(CurrentListSelectedLinkedObj, LastListSelectedLinkedObj);
				CommandManager.SavedExecutedCommand(command);

			}
			else
			{
				// Count minus one is the size after removal. If one model remains it goes to the
				// inspector; if several remain the inspector is hidden.
				if ((LockedObjectList.Count - 1) == 1)
				{
					HandleOneSelection(_hoveredObject, false);
					editor.toggleManager.NextToogle(editor.editorGyzmo._currentGizmoType);
					editor.toggleManager.HideShowTranslateRotateScaleTools(false);
					editor.Inspector.ChangeModel(LockedObjectList[0].LinkedObject);
				}
				else if ((LockedObjectList.Count - 1) > 1)
				{
					HandleOneSelection(_hoveredObject, false);
					editor.toggleManager.NextToogle(editor.editorGyzmo._currentGizmoType);
					editor.toggleManager.HideShowTranslateRotateScaleTools(false);
					editor.Inspector.HideInspector(false);
				}

				editor.hierarchyManager.GetCurrentHierarchyEditor().HandleSingleLockedSelection(editor.hierarchyManager.GetCurrentHierarchyEntry(_hoveredObject.LinkedObject), false);

				CurrentListSelectedLinkedObj = LockedObjectList.ToList();
				MultipleSelectCommand command = new MultipleSelectCommand();
				command.InitializeCommand(CurrentListSelectedLinkedObj, LastListSelectedLinkedObj);
				CommandManager.SavedExecutedCommand(command);

			}
			// The pivot is rebuilt after every toggle, even when only one object remains.
			CreateMiddlePointFromLockedList();

		}
	}

	/// <summary>
	/// Same checks as HandleMultipleSelectionEditor except that it still acts while the pointer is
	/// over UI.
	/// </summary>
	public void ResetMultipleSelection()
	{
		if (editor._currentEditorMode != NftEditor.NftEditorMode.Editor)
		{
			return;
		}
		if (editor.hierarchyManager.GetCurrentHierarchyEditor().InsideHierarchy)
		{
			return;
		}
		if (editor.editorGyzmo.IsBeingInteracted)
		{
			return;
		}

		if (editor.cantUseShortcuts)
		{
			return;
		}
		MultipleSelection();
	}

	public void HandleMultipleSelectionEditor()
	{
		if (editor._currentEditorMode != NftEditor.NftEditorMode.Editor)
		{
			return;
		}
		if (editor.hierarchyManager.GetCurrentHierarchyEditor().InsideHierarchy)
		{
			return;
		}
		if (editor._isPointerHoveringUIThisFrame)
		{
			return;
		}
		if (editor.editorGyzmo.IsBeingInteracted)
		{
			return;
		}

		if (editor.cantUseShortcuts)
		{
			return;
		}
		MultipleSelection();
	}

	/// <summary>
	/// Copies LockedObjectList, keeping the first occurrence of each entry. Contains makes this
	/// quadratic in the list size.
	/// </summary>
	private List<LinkedGameObject> GetLockedList()
	{
		List<LinkedGameObject> objs = new List<LinkedGameObject>();

		foreach (LinkedGameObject obj in LockedObjectList)
		{
			if (!objs.Contains(obj))
			{
				objs.Add(obj);
			}
		}

		return objs;
	}

	/// <summary>
	/// Rebuilds a group from recorded transforms. Each ModelName is looked up by name, the stored
	/// transform is applied through the gizmo and the model is outlined and locked; then the group
	/// is regrouped under a new pivot.
	/// </summary>
	public void HandleMultipleCommand(List<TransformData> data)
	{
		editor.linkedManager.ClearHightFromAllModels();
		editor.editorGyzmo.SetObjectBeingEdited(null);
		LockedObjectList.Clear();
		foreach (TransformData transformData in data)
		{
			GameObject modelObj = editor.assetManager.GetModelFromName(transformData.ModelName);
			editor.editorGyzmo.UpdatePosition(transformData);
			editor.outlineManager.SwitchOutlineState(editor.linkedManager.getLinkedGameobjectFromGameobject(modelObj).gameObject, true);
			if (!LockedObjectList.Contains(editor.linkedManager.getLinkedGameobjectFromName(transformData.ModelName)))
			{
				LockedObjectList.Add(editor.linkedManager.getLinkedGameobjectFromName(transformData.ModelName));
			}

		}

		HandleMultipleTransform(LockedObjectList);


	}

	/// <summary>
	/// Needs MiddlePoint to exist. The sibling index is always recorded as 0.
	/// </summary>
	public TransformData GetMiddlePointTransformData()
	{
		return new TransformData(MiddlePoint.transform.position, MiddlePoint.transform.localPosition, MiddlePoint.transform.localEulerAngles, MiddlePoint.transform.localScale, MiddlePoint.transform.rotation, MiddlePoint.name, 0, MiddlePoint.transform.parent);
	}
	public List<TransformData> GetLockedListTransformData()
	{
		List<TransformData> data = new List<TransformData>();
		foreach (LinkedGameObject linkObj in LockedObjectList)
		{
			GameObject obj = linkObj.LinkedObject;
			TransformData transformData = new TransformData(obj.transform.position, obj.transform.localPosition, obj.transform.localEulerAngles, obj.transform.localScale, obj.transform.rotation, (obj).name, obj.transform.GetSiblingIndex(), obj.transform.parent);
			// Which entries count as duplicates depends on how TransformData defines equality.
			if (!data.Contains(transformData))
			{
				data.Add(transformData);
			}
		}

		return data;
	}

	/// <summary>
	/// Reapplies a recorded selection to the UI, gizmo, outlines and hierarchy without changing
	/// LockedObjectList. An empty or null list clears the gizmo, inspector and tools.
	/// </summary>
	public void HandleMultipleSelectCommand(List<LinkedGameObject> list, bool state)
	{
		if (list == null || list.Count == 0)
		{
			editor.Inspector.HideInspector(false);

			editor.editorGyzmo.SetObjectBeingEdited(null);
			editor.toggleManager.HideShowTranslateRotateScaleTools(false);
			return;
		}
		else
		{

			if (list.Count == 1)
			{
				editor.editorGyzmo.SetObjectBeingEdited(list[0].LinkedObject);
				editor.toggleManager.HideShowTranslateRotateScaleTools(true);
				editor.Inspector.ChangeModel(list[0].LinkedObject);
			}
			else if (list.Count > 1)
			{
				// With several objects the inspector shows MiddlePoint, which must already exist.
				editor.Inspector.ChangeModel(MiddlePoint);
			}
			if (state == true)
			{
				// When selecting, every existing highlight is cleared first so that only the
				// listed models stay outlined.
				editor.linkedManager.ClearHightFromAllModels();
				foreach (LinkedGameObject obj in list)
				{
					editor.outlineManager.SwitchOutlineState(obj.gameObject, true);
					editor.hierarchyManager.GetCurrentHierarchyEditor().HandleSingleLockedSelection(editor.hierarchyManager.GetCurrentHierarchyEditor().GetCurrentEntryUsingGameobject(obj.LinkedObject.gameObject), true);
				}
			}
			else
			{
				foreach (LinkedGameObject obj in list)
				{
					editor.outlineManager.SwitchOutlineState(obj.gameObject, false);
					editor.hierarchyManager.GetCurrentHierarchyEditor().HandleSingleLockedSelection(editor.hierarchyManager.GetCurrentHierarchyEditor().GetCurrentEntryUsingGameobject(obj.LinkedObject.gameObject), false);
				}
			}
		}
	}
}
