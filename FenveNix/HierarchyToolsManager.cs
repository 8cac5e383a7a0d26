/*
 * Runs a right-click tools menu for the editor hierarchy. Start gathers mouse checkers and tools
 * from its own transform tree and hides the menu. Each frame, holding the right button inside the
 * editor hierarchy opens the menu at the cursor unless it is already open. Holding the left button
 * outside every checker closes it. The menu shows the delete tool when a locked object's row is
 * hovered, and the create tool when nothing is locked.
 */
using System.Collections.Generic;
using UnityEngine;

public class HierarchyToolsManager : MonoBehaviour
{
    [SerializeField] public HierarchyManager Hierarchymanager;
    [SerializeField] GameObject ToolsContainer;
    [SerializeField] List<HierarchyToolBase> tools;
    [SerializeField] List<HierarchyMouseChecker> CheckerMouse;

    public bool LockWindow;
    public GameObject emptyGameobjectPrefab;

    public bool isHoverUITools;

    void Start()
    {
        GetAllMouseHovers(transform);
        ToolsContainer.SetActive(false);
    }

    void Update()
    {
        HierarchyToolsLogic();
    }


    public void HierarchyToolsLogic()
    {
        if (Hierarchymanager.currentHierarchy != null)
        {
            if(Hierarchymanager.GetEditorHierachyIfIsCurrent() != null)
            {
                
                // GetKey holds true each frame the button is down; LockWindow stops the menu from
                // reopening and following the cursor.
                if (Input.GetKey(KeyCode.Mouse1) && !LockWindow && Hierarchymanager.GetEditorHierachyIfIsCurrent().InsideHierarchy)
                {
                    OpenTools();
                }
            }
        
           

            // The pointer over any checker keeps a left click from closing the menu.
            if (CheckIfMouseIsInHierarchyTools())
                return;


            if (Input.GetKey(KeyCode.Mouse0) && LockWindow)
            {
                CloseHierarchyTools();
            }
        }
    }

    void OpenTools()
    {
        if(NftEditor.instance.HandleSelectionManager.lockedSelectedObject != null)
        {
            var entry = Hierarchymanager.GetEditorHierachyIfIsCurrent().GetCurrentEntryUsingGameobject(NftEditor.instance.HandleSelectionManager.lockedSelectedObject.LinkedObject);
            // With a locked object, the menu opens only over that object's own row.
            if (!entry.isHoverThisUI())
                return;

            foreach (var tool in tools)
            {
                if(tool.GetComponent<Create_HierarchyTool>() != null)
                {
                    tool.gameObject.SetActive(false);
                }else if(tool.GetComponent<Delete_HierarchyTool>() != null)
                {
                    tool.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            foreach (var tool in tools)
            {
                if (tool.GetComponent<Create_HierarchyTool>() != null)
                {
                    tool.gameObject.SetActive(true);
                }
                else if (tool.GetComponent<Delete_HierarchyTool>() != null)
                {
                    tool.gameObject.SetActive(false);
                }
            }
        }

        

        // Placed at the cursor's screen position; LockWindow marks the menu as open for later
        // frames.
        ToolsContainer.SetActive(true);
        ToolsContainer.transform.position = Input.mousePosition;
        LockWindow = true;
    }


    /// <summary>
    /// Only an open menu closes, and each tool's content panel is closed with it.
    /// </summary>
    public void CloseHierarchyTools()
    {
        if (LockWindow)
        {
            ToolsContainer.SetActive(false);
            LockWindow = false;
            foreach (var tool in tools)
            {
                tool.DisableTool();
            }
        }
    }

    /// <summary>
    /// isHoverUITools is reset on each call and set by the first hovered checker.
    /// </summary>
    public bool CheckIfMouseIsInHierarchyTools()
    {
        isHoverUITools = false;
        foreach (var mouse in CheckerMouse)
        {
            if (mouse.isHover)
            {
                isHoverUITools = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Depth-first walk that includes father itself and appends to the existing lists.
    /// </summary>
    public void GetAllMouseHovers(Transform father)
    {
        var component = father.GetComponent<HierarchyMouseChecker>();
        if(component != null)
        {
            CheckerMouse.Add(component);
        }

        var component1 = father.GetComponent<HierarchyToolBase>();
        if (component1 != null)
        {
            tools.Add(component1);
        }

        foreach (Transform child in father)
        {
            GetAllMouseHovers(child);
        }
    }
}
