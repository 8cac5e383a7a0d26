/*
 * This tip is visible only while the editor's selection manager holds a locked selected object.
 * The check runs again on every UpdateTipState, and DisableTip hides the tip outright.
 */
using UnityEngine;

public class GizmosTip : TipBase
{
    public bool isInteractive;

    public override void UpdateTipState()
    {
        base.UpdateTipState();
        // Without an editor instance the tip keeps whatever active state it already has.
        if (NftEditor.instance != null)
        {
            if (NftEditor.instance.HandleSelectionManager.lockedSelectedObject != null)
            {
                gameObject.SetActive(true);
            }
            else if (NftEditor.instance.HandleSelectionManager.lockedSelectedObject == null)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public override void DisableTip()
    {
        base.DisableTip();
        gameObject.SetActive(false);
    }
}
