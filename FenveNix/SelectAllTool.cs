/*
 * Hierarchy tool button that runs the base click handling and then asks the selection manager to
 * select every model.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectAllTool : HierarchyToolBase
{
   
    public override void OnClickAction()
    {
        base.OnClickAction();
        SelectAll();
    }


    public override void InitializeButton()
    {
        base.InitializeButton();
    }

    void SelectAll()
    
    {
        
        NftEditor.instance.HandleSelectionManager.HandleAllModelSelection();

    }

}
