/*
 * Toggle for the move gizmo mode and its step size, and the default mode, since Initialize makes
 * it the manager's current state. ChangeTo switches to translation when objects are locked in the
 * selection or when the editor is in guide setup mode. The step field reads and writes the gizmo's
 * stepSize.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Translate_Toggle : ToggleBase
{
    public override void Initialize()
    {
        base.Initialize();
        manager.currentState = this;
    }
    //Set Translation State
    public override void ChangeTo()
    {

        base.ChangeTo();
        // Guide setup allows translation even with nothing locked, unlike the scale toggle.
        if (NftEditor.instance.HandleSelectionManager.LockedObjectList.Count > 0 || NftEditor.instance._currentEditorMode == NftEditor.NftEditorMode.GuideSetup)
        {
            NftEditor.instance.editorGyzmo.SetGyzmoType(EditorGyzmoController.EGyzmoType.Translate);
            manager.ShowHideBorder(OutlineBorder.gameObject);
            manager.currentState = this;
        }
    }

    public override void OnEnableToogle()
    {
        base.OnEnableToogle();
        if (NftEditor.instance != null)
        {
            // On re-enable, this toggle acts only when no gizmo mode is set, restoring translation
            // as the default for a locked selection.
            if (NftEditor.instance.editorGyzmo._currentGizmoType == EditorGyzmoController.EGyzmoType.None)
            {
                if (NftEditor.instance.HandleSelectionManager.LockedObjectList.Count > 0)
                {
                    NftEditor.instance.editorGyzmo.SetGyzmoType(EditorGyzmoController.EGyzmoType.Translate);
                    manager.ShowHideBorder(OutlineBorder.gameObject);
                }
            }
        }
    }
    

    public override void setStepValue()
    {
        base.setStepValue();
        textField.text = NftEditor.instance.editorGyzmo.stepSize.ToString();
        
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
        // Unparseable input such as "x" restores the stored step size; a valid value such as "2"
        // is stored and written back.
        if (float.TryParse(value, out result))
        {
            NftEditor.instance.editorGyzmo.stepSize = result;
            textField.text = result.ToString();
        }
        else
            textField.text = NftEditor.instance.editorGyzmo.stepSize.ToString();
    }
}
