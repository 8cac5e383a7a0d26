using UnityEngine;

/// <summary>
/// Shows or hides the outline that marks hovered and selected objects in the editor.
/// </summary>
public class OutlineManager : MonoBehaviour
{
    [SerializeField] private Color outlineColor = Color.yellow;
    [SerializeField] private float outlineWidth = 2f;
    [SerializeField] private QuickOutline.Mode outlineMode;

    /// <summary>
    /// The outline is added the first time it is switched on and only enabled or disabled after that.
    /// </summary>
    public void SwitchOutlineState(GameObject target, bool state)
    {
        if (target == null)
        {
            return;
        }

        if (!target.TryGetComponent(out QuickOutline outline))
        {
            if (!state)
            {
                return;
            }
            outline = target.AddComponent<QuickOutline>();
            outline.OutlineColor = outlineColor;
            outline.OutlineWidth = outlineWidth;
            outline.OutlineMode = outlineMode;
        }

        outline.enabled = state;
    }
}
