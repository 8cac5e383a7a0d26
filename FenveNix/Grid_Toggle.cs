/*
 * Toggle for the editor grid. Its outline border mirrors grid visibility, and that visibility is
 * persisted as GridSizeState in the garage editor settings.
 */
using TMPro;
using UnityEngine;

public class Grid_Toggle : ToggleBase
{
    [SerializeField] public TMP_InputField textGridField;

    public override void ChangeTo()
    {
        base.ChangeTo();
        onToggleGrid();
    }

    public override void Initialize()
    {
        base.Initialize();
        // On initialization the border takes the stored state, so a grid that was shown last time
        // starts highlighted.
        OutlineBorder.gameObject.SetActive(StorageManager.GetGarageData().editorSettings.GridSizeState);
        textGridField.text = "1";
    }

    public override void OnValueChangeInStepInputField(string value)
    {
        base.OnValueChangeInStepInputField(value);
    }

    public void onToggleGrid()
    {
        if (GridController.Instance != null)
        {
            // The return value of ShowHideGrid is treated as the new visibility. The border and
            // the stored GridSizeState are both set from it, so they stay in step. Nothing changes
            // when no GridController instance exists.
            if (GridController.Instance.ShowHideGrid())
            {
                OutlineBorder.gameObject.SetActive(true);
                StorageManager.GetGarageData().editorSettings.GridSizeState = true;
            }
            else
            {
                OutlineBorder.gameObject.SetActive(false);
                StorageManager.GetGarageData().editorSettings.GridSizeState = false;
            }
        }
    }
}
