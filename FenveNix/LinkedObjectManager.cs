using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one LinkedGameObject for every model object in the editor: an overlay copy that follows the
/// model and is what clicks and outlines act on. Copies are found again by their model or its name.
/// </summary>
public class LinkedObjectManager : MonoBehaviour
{
    [SerializeField] private Material linkedObjectMaterial;
    [SerializeField] private OutlineManager outlineManager;

    private readonly List<LinkedGameObject> _linkedObjects = new List<LinkedGameObject>();

    /// <summary>
    /// Links the model and every object under it; objects that already have a link keep it.
    /// </summary>
    public void CreateLinkedGameObject(GameObject model)
    {
        if (GetLinkedObject(model) == null)
        {
            var linked = new GameObject(model.name).AddComponent<LinkedGameObject>();
            linked.transform.SetParent(transform, false);
            linked.LinkToObject(model, linkedObjectMaterial);
            _linkedObjects.Add(linked);
        }

        foreach (Transform child in model.transform)
        {
            CreateLinkedGameObject(child.gameObject);
        }
    }

    /// <summary>
    /// Removes the links of the model and of everything under it, destroying each copy with its model.
    /// </summary>
    public void RemoveChildsLinkedObject(Transform model)
    {
        foreach (Transform child in model)
        {
            RemoveChildsLinkedObject(child);
        }

        LinkedGameObject linked = GetLinkedObject(model.gameObject);
        if (linked != null)
        {
            _linkedObjects.Remove(linked);
            linked.Destroy();
        }
    }

    public List<LinkedGameObject> GetLinkedList()
    {
        _linkedObjects.RemoveAll(linked => linked == null);
        return _linkedObjects;
    }

    public LinkedGameObject GetLinkedObject(GameObject model)
    {
        if (model == null)
        {
            return null;
        }
        return GetLinkedList().Find(linked => linked.LinkedObject == model);
    }

    public LinkedGameObject getLinkedGameobjectFromGameobject(GameObject model)
    {
        return GetLinkedObject(model);
    }

    /// <summary>
    /// Finds the copy by its model's name; with repeated names the first linked one wins.
    /// </summary>
    public LinkedGameObject getLinkedGameobjectFromName(string modelName)
    {
        return GetLinkedList().Find(linked => linked.LinkedObject != null && linked.LinkedObject.name == modelName);
    }

    /// <summary>
    /// Switches the outline off on every linked copy.
    /// </summary>
    public void ClearHightFromAllModels()
    {
        foreach (LinkedGameObject linked in GetLinkedList())
        {
            outlineManager.SwitchOutlineState(linked.gameObject, false);
        }
    }
}
