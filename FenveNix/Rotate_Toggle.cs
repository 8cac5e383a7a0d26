/*
 * Toggle for the rotation gizmo. A click switches the editor gizmo to rotation and highlights this
 * toggle through the shared manager. Its step input field reads and edits the gizmo's
 * rotationStepSize.
 */
using FenveNix.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Rotate_Toggle : ToggleBase
{
    public override void ChangeTo()
    {
        base.ChangeTo();
        // The switch happens only with at least one locked object or in guide setup mode.
        // Otherwise the click does nothing beyond the base handling.
        if (NftEditor.instance.HandleSelectionManager.LockedObjectList.Count > 0 || NftEditor.instance._currentEditorMode == NftEditor.NftEditorMode.GuideSetup)
        {
            NftEditor.instance.editorGyzmo.SetGyzmoType(EditorGyzmoController.EGyzmoType.Rotation);
            manager.ShowHideBorder(OutlineBorder.gameObject);
            manager.currentState = this;
        }
    }

    public override void OnEnableToogle()
    {
        base.OnEnableToogle();

        if (NftEditor.instance != null)
        {
            // When re-enabled, the border comes back only if rotation is still the current gizmo
            // and objects remain locked. manager.currentState is not reassigned here.
            if (NftEditor.instance.editorGyzmo._currentGizmoType == EditorGyzmoController.EGyzmoType.Rotation && NftEditor.instance.HandleSelectionManager.LockedObjectList.Count > 0)
            {
                NftEditor.instance.editorGyzmo.SetGyzmoType(EditorGyzmoController.EGyzmoType.Rotation);
                manager.ShowHideBorder(OutlineBorder.gameObject);
            }
        }
    }

    public override void setStepValue()
    {
        base.setStepValue();
        textField.text = NftEditor.instance.editorGyzmo.rotationStepSize.ToString();
    }

    public override void ColapseState()
    {
        base.ColapseState();
        // Each collapse re-reads rotationStepSize into the field.
        setStepValue();
    }

    public override void OnValueChangeInStepInputField(string value)
    {
        base.OnValueChangeInStepInputField(value);

        float newValue = 0;
        // Input that does not parse puts the current step size back into the field. Parsed input
        // is written back through ToString, so "5.50" shows as "5.5".
        if (float.TryParse(value, out newValue))
        {
            NftEditor.instance.editorGyzmo.rotationStepSize = newValue;
            textField.text = newValue.ToString();
        }
        else
        {
            textField.text = NftEditor.instance.editorGyzmo.rotationStepSize.ToString();
        }
    }
}
