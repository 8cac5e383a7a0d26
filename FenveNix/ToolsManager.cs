/*
 * Runs the hierarchy's right-click context menu and the panel for naming a new empty object. Start
 * hides the menu, subscribes OpenToolManager to right-clicks on UI, wires the confirm button, and
 * walks both menu trees to collect every MouseChecker and HierarchyToolBase. OpenToolManager
 * places the menu at the cursor and shows create or delete entries by context, and
 * CloseToolManager hides it unless a tool holds it open. CreateGameObject and
 * ConfirmCreateGameobject bracket the naming step by turning editor shortcuts off and back on.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ToolsManager : MonoBehaviour
{
    [SerializeField]
    private List<HierarchyToolBase> tools;
    [SerializeField]
    public GameObject ToolsRoot;
    [SerializeField]
    public GameObject ColapseRoot;
    [SerializeField]
    private Transform RootSize;
    [SerializeField]
    private HierarchyManager hierarchyManager;
    [SerializeField]
    private GameObject CreateContent;
    [SerializeField]
    private GameObject DeleteContent;
    /// <summary>
    /// Hover detectors gathered from both menu trees; CheckIfMouseIsInHierarchyTools scans them.
    /// </summary>
    private List<MouseChecker> checkers = new List<MouseChecker>();
    #region States Region
    [Header("States")]
    public bool LockWindow;
    public bool isHoverUITools;
    #endregion
    #region NewGameObjectInformation Region

    [Header("Prefab")]
    public GameObject emptyGameobjectPrefab;
    /// <summary>
    /// Subtracted from the mouse position when placing the menu.
    /// </summary>
    public Vector3 OffSet;

    [Header("Create Model Information")]
    public TMP_InputField gameObjectName;
    [SerializeField]
    private Button ConfirmButton;
    #endregion

    void Start()
    {
        ToolsRoot.SetActive(false);
        InteractionManager.instance.OnRightClickUI.AddListener(OpenToolManager);
        ConfirmButton.onClick.RemoveAllListeners();
        ConfirmButton.onClick.AddListener(ConfirmCreateGameobject);
        GetAllMouseHovers(ToolsRoot.transform);
        GetAllMouseHovers(ColapseRoot.transform);
    }

    public void OpenToolManager(bool state)
    {
        if (NftEditor.instance == null)
            return;
        if (NftEditor.instance._currentEditorMode != NftEditor.NftEditorMode.Editor)
            return;

        if (state)
        {
            ToolsRoot.transform.position = Input.mousePosition - OffSet;
            ToolsRoot.SetActive(true);
            // Inside the hierarchy, a single selected entry offers delete and no selection offers
            // create; outside it, both sections are hidden.
            if (hierarchyManager.GetCurrentHierarchyEditor().InsideHierarchy)
            {
                if (hierarchyManager.GetCurrentHierarchyEditor().currentSingleSelected != null)
                {
                    CreateContent.SetActive(false);
                    DeleteContent.SetActive(true);
                }
                else
                {
                    CreateContent.SetActive(true);
                    DeleteContent.SetActive(false);
                }
            }
            else
            {
                CreateContent.SetActive(false);
                DeleteContent.SetActive(false);
            }
            ToolsRoot.transform.position = FinalContextMenuPosition(ToolsRoot.transform.position);
        }
    }

    /// <summary>
    /// Shifts x right by the menu width when that still fits on screen, and moves y up by the menu
    /// height when the menu would cross the bottom edge; z becomes zero. Example: a 200x300 menu at
    /// (100, 150) on a screen 1920 wide gives x = 300 and, since 150 - 300 &lt; 0, y = 450.
    /// </summary>
    private Vector3 FinalContextMenuPosition(Vector3 currentPosition)
    {
        Vector3 result = Vector3.zero;
        result.x = currentPosition.x + RootSize.GetComponent<RectTransform>().sizeDelta.x < Screen.width ? currentPosition.x + RootSize.GetComponent<RectTransform>().sizeDelta.x : currentPosition.x;
        result.y = currentPosition.y - RootSize.GetComponent<RectTransform>().sizeDelta.y < 0 ? currentPosition.y + RootSize.GetComponent<RectTransform>().sizeDelta.y : currentPosition.y;
        return result;
    }


    /// <summary>
    /// A normal close goes ahead only when no tool has cantClose set; forceClose skips that check.
    /// Returns false when blocked or when nothing was open.
    /// </summary>
    public bool CloseToolManager(bool forceClose = false)
    {
        if (CantCloseState() || forceClose)
        {
            bool state = false;
            if (ToolsRoot.activeInHierarchy)
            {
                ToolsRoot.SetActive(false);
                foreach (HierarchyToolBase item in tools)
                {
                    item.DisableTool();
                    // Create tools keep their name field open while dontCloseField is set;
                    // otherwise the field is hidden.
                    if (item is Create_HierarchyTool tool)
                    {
                        if (!tool.dontCloseField)
                        {
                            tool.CreateFieldScreen.SetActive(false);
                            tool.dontCloseField = false;
                        }
                    }
                    // Clears each tool's hold so the next close request is not blocked.
                    item.cantClose = false;

                }

                state = true;
            }
            if (ColapseRoot.activeSelf)
            {
                foreach (HierarchyToolBase item in tools)
                {
                    if (item is Create_HierarchyTool tool)
                    {
                        // Only the first create tool is checked. A pending dontCloseField is
                        // consumed and keeps the panel open for this one call.
                        if (tool.dontCloseField)
                        {
                            tool.dontCloseField = false;
                            break;
                        }
                        // A click over any hover-tracked menu element leaves the panel open and
                        // returns true at once.
                        if (CheckIfMouseIsInHierarchyTools())                        
                            return true;
                        
                        tool.CreateFieldScreen.SetActive(false);
                        ColapseRoot.SetActive(false);
                        break;
                    }
                }
                state = true;
            }
            return state;
        }


        return false;
    }

    /// <summary>
    /// True when no tool has cantClose set; any single tool with it set blocks a normal close.
    /// </summary>
    private bool CantCloseState()
    {
        foreach (HierarchyToolBase item in tools)
        {
            if (item.cantClose)
            {
                return false;
            }
        }

        return true;

    }

    /// <summary>
    /// Depth-first walk from father, the root included, through all descendants, adding each
    /// MouseChecker and HierarchyToolBase it finds.
    /// </summary>
    public void GetAllMouseHovers(Transform father)
    {

        var mouseChecker = father.GetComponent<MouseChecker>();
        if (mouseChecker != null)
        {
            checkers.Add(mouseChecker);
        }

        var toolItem = father.GetComponent<HierarchyToolBase>();
        if (toolItem != null)
        {
            tools.Add(toolItem);
        }

        foreach (Transform item in father)
        {
            GetAllMouseHovers(item);
        }
    }

    /// <summary>
    /// Also updates isHoverUITools, which stays false unless some checker reports a hover.
    /// </summary>
    public bool CheckIfMouseIsInHierarchyTools()
    {
        isHoverUITools = false;
        foreach (var item in checkers)
        {
            if (item.isHover)
            {
                isHoverUITools = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts naming a new object: it clears the gizmo target and blocks shortcuts so that typing
    /// the name does not trigger them.
    /// </summary>
    public void CreateGameObject()
    {
        if (NftEditor.instance != null)
        {
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(null);
            NftEditor.instance.cantUseShortcuts = true;
        }
    }


    public void ConfirmCreateGameobject()
    {
        // A blank or whitespace-only name creates nothing and leaves the panel open, but shortcuts
        // are re-enabled either way.
        if (!string.IsNullOrWhiteSpace(gameObjectName.text))
        {
            InstantiateNewEmptyGameobject();
            ColapseRoot.SetActive(false);
        }

        if (NftEditor.instance != null)
        {
            NftEditor.instance.cantUseShortcuts = false;
        }
    }

    public void InstantiateNewEmptyGameobject()
    {
        // The new object is parented to the editor root, named from the input field, moved to the
        // world origin and handed to the asset manager as a newly loaded model.
        GameObject tempGameobject = Instantiate(emptyGameobjectPrefab, NftEditor.instance.editorRoot);
        tempGameobject.name = gameObjectName.text;
        tempGameobject.transform.position = Vector3.zero;
        NftEditor.instance.assetManager.OnNewModelLoadedToEditor(tempGameobject, false);
    }
}
