/*
 * Tracks the GameObjects placed in an editor and keeps each one's linked object, hierarchy entry
 * and undo history in step with that list. An import gets a unique name and joins the list. It
 * then gets a linked object and, when a current hierarchy exists, a hierarchy entry and a
 * CreateCommand recorded with CommandManager. DeleteModel snapshots each selected top-level object
 * and its descendants as TransformData, records a DeleteCommand, then removes each object through
 * RemoveModel. The RecreateModel overloads copy a model under the editor root and restore parent,
 * sibling index and local position from such snapshots. The list is built in Start, so calls made
 * before Start find it null.
 */
using System.Collections.Generic;
using UnityEngine;
using FenveNix.UI;
using System.Linq;

/// <summary>
/// Snapshot of one object's transform, name, sibling index and parent, handed to create and delete
/// commands and read back by RecreateModel. The parent passed in must not be null, because the
/// constructor reads its name.
/// </summary>
public class TransformData
    {
        public Vector3 Position;
        public Vector3 LocalPosition;
        public Quaternion LocalQuaternion;
        public Vector3 LocalEuler;
        public Vector3 LocalScale;
        public string ModelName;
        public int SiblingIndex;
        public Transform parent;

        /// <summary>
        /// Copied as a string at construction, so it still holds the old parent's name after parent
        /// is reassigned.
        /// </summary>
        public string parentName;

        public TransformData(Vector3 Position, Vector3 localPosition, Vector3 localEuler, Vector3 LocalScale,Quaternion localQuaternion, string name, int siblingIndex, Transform parent)
        {
            this.Position = Position;
            this.LocalEuler = localEuler;
            this.LocalScale = LocalScale;
            this.LocalPosition = localPosition;
            this.LocalQuaternion = localQuaternion;
            SiblingIndex = siblingIndex;
            this.parent = parent;
            this.parentName = this.parent.name;
            ModelName = name;
        }
    }

public class AssetObjectManager : MonoBehaviour
{
    public NftEditor editor;

    /// <summary>
    /// Objects the editor tracks, compared by reference. AddObjectToEditor keeps each one at most
    /// once, and membership gates linking, hierarchy entries and ParentTo.
    /// </summary>
    private List<GameObject> objectsOnEditor;
    // Start is called before the first frame update
    void Start()
    {
        objectsOnEditor = new List<GameObject>();
    }

    /// <summary>
    /// Returns the live list itself, so a caller that adds or removes entries changes what this
    /// manager tracks.
    /// </summary>
    public List<GameObject> GetAssetList()
    {
        return objectsOnEditor;
    }

    /// <summary>
    /// Registers a freshly imported object. The name is made unique first so that GetModelFromName
    /// and the name lookups in RecreateModel find this object. With skipHierarchy the object is
    /// still listed and linked, but it gets no hierarchy entry and no undo command.
    /// </summary>
    public void OnNewModelLoadedToEditor(GameObject newModelImport, bool skipHierarchy = false)
    {
        newModelImport.name = VerifyNameOfImport(newModelImport.name);
        // An object already in the list stops here, so a repeated call doesn't link it twice.
        if(AddObjectToEditor(newModelImport))
        {
            editor.linkedManager.CreateLinkedGameObject(newModelImport);
            if (skipHierarchy) return;
            if (editor.hierarchyManager != null && editor.hierarchyManager.currentHierarchy != null)
            {
                editor.hierarchyManager.InitializeEntryInCurrentHierarchy(newModelImport, false, null);
                // Requires the object to already have a parent, since TransformData reads the
                // parent's name.
                TransformData data = new TransformData(newModelImport.transform.position, newModelImport.transform.localPosition, newModelImport.transform.localEulerAngles, newModelImport.transform.localScale, newModelImport.transform.rotation, newModelImport.name, newModelImport.transform.GetSiblingIndex(), newModelImport.transform.parent);
                
                CreateCommand command = new CreateCommand();
                command.InitializeCommand(data, newModelImport);

                // Saved as already executed, because the object exists before the command is
                // recorded.
                CommandManager.SavedExecutedCommand(command);
                Debug.Log("Added to Hierarchy");
            }
        }
    }
    /// <summary>
    /// Puts back a copy of a saved model. The copy is created under editorRoot with the saved name,
    /// then moved to the saved parent. Returns null when there is no hierarchy manager or no
    /// current hierarchy; the copy is then still listed and linked.
    /// </summary>
    public GameObject RecreateModel(GameObject newModelImport, TransformData data)
    {
        GameObject newModelToUse = GameObject.Instantiate(newModelImport, NftEditor.instance.editorRoot);

        newModelToUse.gameObject.name = data.ModelName;
        
        if(AddObjectToEditor(newModelToUse))
        {
            editor.linkedManager.CreateLinkedGameObject(newModelToUse);
            
            if (editor.hierarchyManager != null && editor.hierarchyManager.currentHierarchy != null)
            {
                editor.hierarchyManager.InitializeEntryInCurrentHierarchy(newModelToUse, false, null);
                // Setting transform.parent keeps the world position, so the saved local position
                // is applied only after reparenting and ordering. That places the copy where it
                // sat relative to the saved parent. ChangeEntryIndex mirrors the sibling index in
                // the hierarchy view.
                newModelToUse.transform.parent = data.parent;
                newModelToUse.transform.SetSiblingIndex(data.SiblingIndex);
                editor.hierarchyManager.GetCurrentHierarchyEditor().ChangeEntryIndex(data.parent.gameObject, newModelToUse, data.SiblingIndex);
                newModelToUse.transform.localPosition = data.LocalPosition;
                
                Debug.Log("Added to Hierarchy");
                return newModelToUse;
            }
        }
        return null;
    }

    /// <summary>
    /// Restores a whole subtree from a snapshot list. The root's entry is the first one whose
    /// ModelName equals nameModel, and the list must hold such an entry, or reading its name
    /// throws. Children are also matched to entries by name, so names within one snapshot list
    /// should be distinct.
    /// </summary>
    public GameObject RecreateModel(GameObject newModelImport, List<TransformData> data, string nameModel)
    {
        GameObject newModelToUse = GameObject.Instantiate(newModelImport, NftEditor.instance.editorRoot);

        TransformData dataToUse = data.Find(item => item.ModelName == nameModel);
        newModelToUse.gameObject.name = dataToUse.ModelName;

        if(AddObjectToEditor(newModelToUse))
        {
            // Falls back to the parent of the fresh copy, which is editorRoot,
            // only when the saved parent no longer exists.
            if (dataToUse.parent == null) dataToUse.parent = newModelToUse.transform.parent;
            editor.linkedManager.CreateLinkedGameObject(newModelToUse);
            if (editor.hierarchyManager != null && editor.hierarchyManager.currentHierarchy != null)
            {
                editor.hierarchyManager.InitializeEntryInCurrentHierarchy(newModelToUse, false, null);
                newModelToUse.transform.parent = dataToUse.parent;
                newModelToUse.transform.SetSiblingIndex(dataToUse.SiblingIndex);
                editor.hierarchyManager.GetCurrentHierarchyEditor().ChangeEntryIndex(dataToUse.parent.gameObject, newModelToUse, dataToUse.SiblingIndex);
                newModelToUse.transform.localPosition = dataToUse.LocalPosition;
                Debug.Log("Added to Hierarchy");

                // Instantiate keeps the names of child objects, so each child of the copy can find
                // the entry saved under its name.
                foreach(Transform t in newModelToUse.transform)
                {
                    RecreateModel_recursive(t.gameObject, data);
                }
                return newModelToUse;
            }
        }
        return null;
    }

    /// <summary>
    /// Registers one child of a restored copy and then its own children, depth first. The child
    /// stays under the parent it got from Instantiate: data.parent is overwritten with that current
    /// parent, which also changes the shared entry in listdata. Only the sibling index and local
    /// position come from the snapshot. A child that is already listed is skipped together with its
    /// whole subtree.
    /// </summary>
    public void RecreateModel_recursive(GameObject father, List<TransformData> listdata)
    {
        TransformData data;
        data = listdata.Find(item => item.ModelName == father.gameObject.name);
        if (AddObjectToEditor(father))
        {
            data.parent = father.transform.parent;
            editor.linkedManager.CreateLinkedGameObject(father);
            if (editor.hierarchyManager != null && editor.hierarchyManager.currentHierarchy != null)
            {
                editor.hierarchyManager.InitializeEntryInCurrentHierarchy(father, false, null);
                father.transform.parent = data.parent;
                father.transform.SetSiblingIndex(data.SiblingIndex);
                editor.hierarchyManager.GetCurrentHierarchyEditor().ChangeEntryIndex(data.parent.gameObject, father, data.SiblingIndex);
                father.transform.localPosition = data.LocalPosition;
                Debug.Log("Added to Hierarchy");

                foreach (Transform t in father.transform)
                {
                    RecreateModel_recursive(t.gameObject, listdata);
                }
            }
        }
    }
    
    /// <summary>
    /// Takes an object out of the editor in a fixed order. First its linked object is unlocked and
    /// its hover element unselected. Then the linked objects under it are removed, the gizmo and
    /// inspector are cleared, and its hierarchy entry is removed. VerifyIfTheresChildInAnyElement
    /// runs next, and the object is dropped from the list last. An object the default-model
    /// controller refuses is left untouched.
    /// </summary>
    public void RemoveModel(GameObject model)
    {
        if(!editor.defaultModelsController.VerifyIfCanBeDeleted(model))
        {
            return;
        }
        if (editor.HandleSelectionManager.LockedObjectList.Contains(editor.linkedManager.getLinkedGameobjectFromGameobject(model)))
        {
            editor.HandleSelectionManager.LockedObjectList.Remove(editor.linkedManager.getLinkedGameobjectFromGameobject(model));
        }

        HoverController.LockElement = true;
        HoverController.Unselect(editor.hierarchyManager.GetCurrentHoverElementUsingGameobjectInCurrentHierarchy(model));

        editor.linkedManager.RemoveChildsLinkedObject(model.transform);

        // Editing focus is cleared only when both the gizmo and the inspector exist.
        if(editor.editorGyzmo != null && editor.Inspector != null)
        {
            editor.editorGyzmo.SetObjectBeingEdited(null);
            editor.Inspector.HideInspector(false);
        }

        editor.hierarchyManager.RemoveHierachyChildElement(editor.hierarchyManager.GetCurrentHierarchyEntry(model));

        editor.hierarchyManager.VerifyIfTheresChildInAnyElement();
        // Off the editor's list too, so its name is free again (a loaded guide part gave its name to the new one).
        RemoveObjectFromEditor(model);
    }

/// <summary>
/// Appends a snapshot of model and then of each descendant, in pre-order, to list and returns that
/// same list. Example: for A with children B and C, where B has child D, the order is A, B, D, C.
/// </summary>
List<TransformData> DeleteModelInformation(GameObject model, List<TransformData> list)
    {
        TransformData data = new TransformData(model.transform.position, model.transform.localPosition, model.transform.localEulerAngles, model.transform.localScale, model.transform.rotation, model.name, model.transform.GetSiblingIndex(), model.transform.parent);
        if (!list.Contains(data))
        {
            list.Add(data);
        }

        foreach (Transform t in model.transform)
        {
            DeleteModelInformation_recursive(t.gameObject, list);
        }

        return list;
    }

    void DeleteModelInformation_recursive(GameObject model, List<TransformData> list)
    {
        TransformData data = new TransformData(model.transform.position, model.transform.localPosition, model.transform.localEulerAngles, model.transform.localScale, model.transform.rotation, model.name, model.transform.GetSiblingIndex(), model.transform.parent);
        if (!list.Contains(data))
        {
            list.Add(data);
        }

        foreach (Transform t in model.transform)
        {
            DeleteModelInformation_recursive(t.gameObject, list);
        }
    }

    /// <summary>
    /// Deletes a selection as one undoable step. Objects whose ancestor is also selected are
    /// skipped, since the ancestor's snapshot already covers them. Selecting A and its child B
    /// captures A, then B as A's descendant, and removes only A.
    /// </summary>
    public void DeleteModel(List<LinkedGameObject> model, bool forceToDelete = false)
    {
        //Command
        List<TransformData> ListData = new List<TransformData>();
        List<GameObject> ListGameObject = new List<GameObject>();
        foreach (LinkedGameObject obj in model)
        {
            if (model.Exists(parent => parent != obj && obj.LinkedObject.transform.IsChildOf(parent.LinkedObject.transform)) || !editor.defaultModelsController.VerifyIfCanBeDeleted(obj.LinkedObject)) continue; // goes with its parent; a core part stays (refused)
            DeleteModelInformation(obj.LinkedObject, ListData);
            ListGameObject.Add(obj.LinkedObject);
        }

        DeleteCommand deleteCommand = new DeleteCommand();
        deleteCommand.InitializeCommand(ListData, ListGameObject);

        // Recorded before any removal, so the command holds snapshots of the objects as they
        // stood.
        CommandManager.SavedExecutedCommand(deleteCommand);

        foreach (GameObject obj in ListGameObject)
        {
            RemoveModel(obj);
                
        }
    }

    /// <summary>
    /// Returns false when the object isn't listed, and true after removing it.
    /// </summary>
    public bool RemoveObjectFromEditor(GameObject objectToRemove)
    {
        if(!objectsOnEditor.Contains(objectToRemove))
        {
            return false;
        }
        objectsOnEditor.Remove(objectToRemove);
        return true;
    }

    /// <summary>
    /// Returns false without any change when the same reference is already listed. Callers treat
    /// true as the go-ahead to link and register the object.
    /// </summary>
    bool AddObjectToEditor(GameObject objectToAdd)
    {
        if(objectsOnEditor.Contains(objectToAdd))
        {
            return false;
        }
        objectsOnEditor.Add(objectToAdd);
        return true;
    }

    /// <summary>
    /// Only listed objects are moved. Setting transform.parent keeps their world position, and the
    /// sibling index then puts them at indexSibling among the new parent's children.
    /// </summary>
    public void ParentTo(GameObject mainObj, Transform parentTo, int indexSibling)
    {
        if (objectsOnEditor.Contains(mainObj))
        {
            mainObj.transform.parent = parentTo;
            mainObj.transform.SetSiblingIndex(indexSibling);
        }
    }

    /// <summary>
    /// Returns the first listed object whose name matches exactly, or null.
    /// </summary>
    public GameObject GetModelFromName(string name)
    {
        foreach(GameObject obj in objectsOnEditor)
        {
            if(obj.name == name)
            {
                return obj;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns currentName unchanged unless a listed object has exactly that name. Otherwise it
    /// counts listed names whose part before the first "(" equals it, then raises the count until
    /// the suffixed name is free. Example: with "Cube" and "Cube(1)" listed, the count is 2 and
    /// "Cube(2)" is free, so the result is "Cube(2)". With "Cube" and "Cube(2)" listed, "Cube(2)"
    /// is taken, so the result is "Cube(3)".
    /// </summary>
    private string VerifyNameOfImport(string currentName)
    {
        if (objectsOnEditor.Any(x => x.name == currentName))
        {
            int countNameDuplicated = 0;
            foreach (GameObject gameObject in objectsOnEditor)
            {
                if (gameObject.name.Split("(")[0] == currentName)
                {
                    countNameDuplicated += 1;
                }
            }
            if (countNameDuplicated != 0)
            {
                while (objectsOnEditor.Any(x => x.name == currentName + "(" + countNameDuplicated + ")"))
                {
                    countNameDuplicated += 1;
                }
                currentName = currentName + "(" + countNameDuplicated + ")";
            }
        }
        return currentName;
    }
}
