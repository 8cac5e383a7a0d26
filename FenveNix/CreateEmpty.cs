/*
 * Runs a small naming popup for adding an empty object to the editor scene. Start walks the
 * popup's object tree once and gathers each HierarchyMouseChecker into checkers. Update then reads
 * those hover flags every frame: while the pointer is over the popup, Enter creates the object; a
 * left click elsewhere closes the popup, unless the pointer is over a createButton entry. While
 * the popup is open, the editor's cantUseShortcuts flag is set, so keys typed into the name field
 * do not act as editor shortcuts. Confirming or closing clears that flag again.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CreateEmpty : MonoBehaviour
{
    /// <summary>
    /// Popup root. Every method here reads its activeInHierarchy as the open or closed state of the
    /// popup.
    /// </summary>
    public GameObject Write;
    public TMP_InputField gameObjectName;
    public bool isOnTooltip;
    public GameObject emptyGameobjectPrefab;
    public string GameObjectName;
    public List<HierarchyMouseChecker> checkers;
    public List<HierarchyMouseChecker> createButton;


    private void Start()
    {
        // Checkers are gathered only once, here. Components added under Write later are never seen
        // by VerifyIfIsHover.
        SetChekers(Write);
    }
    /// <summary>
    /// Depth-first walk that appends the checker on father and on each descendant. The list is
    /// never cleared, so a second call would add every checker again.
    /// </summary>
    void SetChekers(GameObject father)
    {
        if (father.GetComponent<HierarchyMouseChecker>() != null)
        {
            checkers.Add(father.GetComponent<HierarchyMouseChecker>());
        }

        foreach (Transform item in father.transform)
        {
            SetChekers(item.gameObject);
        }
    }

    private void Update()
    {
        if (VerifyIfIsHover())
        {
            // GetKey stays true on every frame the key is held. With an empty name nothing is
            // created and the popup stays open, so this check repeats each frame. After a
            // successful confirm, the popup closes and isOnTooltip drops to false.
            if (isOnTooltip && (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter)))
            {
                Debug.Log("create with enter");
                ConfirmCreateGameobject();
            }
        }
        else
        {
            // A click outside the popup closes it. A click on a createButton entry is the
            // exception, and is left to that button.
            if (Write.activeInHierarchy && Input.GetMouseButtonDown(0))
            {
                if (!VerifyIfCreateIsHover()) CloseCreateGameobject();
            }
        }
    }

    bool VerifyIfIsHover()
    {
        foreach (HierarchyMouseChecker hierarchyMouseChecker in checkers)
        {
            if (hierarchyMouseChecker.isHover)
            {
                return true;
            }
        }
        return false;

    }
    bool VerifyIfCreateIsHover()
    {
        foreach (HierarchyMouseChecker hierarchyMouseChecker in createButton)
        {
            if (hierarchyMouseChecker.isHover)
            {
                return true;
            }
        }
        return false;

    }

    public void CreateGameObject()
    {
        // Works as a toggle. When a second call closes the popup, it only hands shortcuts back; it
        // does not clear the typed name as CloseCreateGameobject does.
        Write.SetActive(!Write.activeInHierarchy);

        if (!Write.activeInHierarchy)
        {
            if (NftEditor.instance != null) NftEditor.instance.cantUseShortcuts = false;
            return;
        }

        if (NftEditor.instance != null)
        {
            // Opening clears the editor's current edit target. isOnTooltip is set only inside this
            // branch, so without an NftEditor instance the Enter shortcut never fires.
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(null);
            NftEditor.instance.cantUseShortcuts = true;
            isOnTooltip = true;
        }
    }
    public void ConfirmCreateGameobject()
    {
        // An empty name leaves the popup open. Shortcuts are re-enabled in either case.
        if (!string.IsNullOrEmpty(gameObjectName.text)) { InstantiateNewEmptyGameobject(); CloseCreateGameobject(); }
        if (NftEditor.instance != null)
        {
            NftEditor.instance.cantUseShortcuts = false;
        }
    }

    public void InstantiateNewEmptyGameobject()
    {
        // The copy is parented under the editor root, then its world position is zeroed regardless
        // of the root's transform. The false passed to the asset manager contrasts with the true
        // that DefaultModelsController passes for its guide models.
        GameObject newgameobj = Instantiate(emptyGameobjectPrefab, NftEditor.instance.editorRoot);
        newgameobj.name = gameObjectName.text;
        newgameobj.transform.position = Vector3.zero;
        NftEditor.instance.assetManager.OnNewModelLoadedToEditor(newgameobj, false);
    }
    public void CloseCreateGameobject()
    {
        if (Write.activeInHierarchy)
        {
            // The typed name is copied into GameObjectName, then both it and the input field are
            // cleared, so the next opening starts empty.
            GameObjectName = gameObjectName.text;
            Write.SetActive(false);
            GameObjectName = "";
            gameObjectName.text = GameObjectName;
            isOnTooltip = false;
            if (NftEditor.instance != null) NftEditor.instance.cantUseShortcuts = false;

        }

    }
}
