/*
 * Hierarchy tool that, on click, passes the editor's whole locked-object list to the asset manager
 * for deletion and then hides its open content panel.
 */
using UnityEngine;
using UnityEngine.Events;

public class Delete_HierarchyTool : HierarchyToolBase
{
    /// <summary>
    /// Written by SaveObjectInfo and cleared to null by RemoveInfo; the delete path does not read
    /// it.
    /// </summary>
    ObjectInformation saveInfo;
    public override void OnClickAction()
    {
        base.OnClickAction();
        DestroyGameobject();
    }
    public override void InitializeButton()
    {
        base.InitializeButton();
    }

    public void RemoveInfo() { 
       saveInfo = null;
    }


    public void SaveObjectInfo(ObjectInformation Info) { 
        saveInfo = Info;
    }

    public void DestroyGameobject()
    {
        // The count check skips the asset manager call when nothing is locked, but the panel is
        // closed either way.
        if (NftEditor.instance.HandleSelectionManager.LockedObjectList.Count > 0)
        {
            NftEditor.instance.assetManager.DeleteModel(NftEditor.instance.HandleSelectionManager.LockedObjectList, false);
        }

        ContentOpen.SetActive(false);
    }

}
