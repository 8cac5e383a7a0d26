/*
 * Toggle for the scale gizmo mode and its step size. ChangeTo switches the editor gizmo to scaling
 * and moves the manager's highlight border here, but only while at least one object is locked in
 * the selection. The step input field reads and writes the gizmo's scalingStepSize, so the text
 * shows the value actually in use.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Scale_Toggle : ToggleBase
{
    //Set Scale State
    public override void ChangeTo()
    {
        base.ChangeTo();
        // With nothing locked, the click does nothing and leaves the previous mode and border
        // untouched.
        if (NftEditor.instance.HandleSelectionManager.LockedObjectList.Count > 0)
        {
            NftEditor.instance.editorGyzmo.SetGyzmoType(EditorGyzmoController.EGyzmoType.Scale);
            manager.ShowHideBorder(OutlineBorder.gameObject);
            manager.currentState = this;
        }
    }

    public override void OnEnableToogle()
    {
        base.OnEnableToogle();
        if (NftEditor.instance != null)
        {
            // On re-enable, the scale gizmo and border are restored only if scaling was already
            // the current mode.
            if (NftEditor.instance.editorGyzmo._currentGizmoType == EditorGyzmoController.EGyzmoType.Scale)
            {
                if (NftEditor.instance.HandleSelectionManager.LockedObjectList.Count > 0)
                {
                    NftEditor.instance.editorGyzmo.SetGyzmoType(EditorGyzmoController.EGyzmoType.Scale);
                    manager.ShowHideBorder(OutlineBorder.gameObject);
                }
            }
        }
    }

    public override void setStepValue()
    {
        base.setStepValue();
        textField.text = NftEditor.instance.editorGyzmo.scalingStepSize.ToString();

    }

    public override void ColapseState()
    {
        base.ColapseState();
        setStepValue();
    }

    public override void OnValueChangeInStepInputField(string value)
    {
        base.OnValueChangeInStepInputField(value);
        float result = 0;
        // Unparseable input such as "abc" is replaced by the current step size; valid input such
        // as "0.25" is stored and written back.
        if (float.TryParse(value, out result))
        {
            NftEditor.instance.editorGyzmo.scalingStepSize = result;
            textField.text = result.ToString();
        }
        else
            textField.text = NftEditor.instance.editorGyzmo.scalingStepSize.ToString();
    }
}
