/*
 * On Awake, reapplies the preference controller's current resolution index; it does nothing when
 * no controller is assigned.
 */
using UnityEngine;

public class ResolutionEnforcer : MonoBehaviour
{
    public bool enforceResolution;
    public Vector2Int resolutionToEnforce;
    public FullScreenMode screenMode;
    public PreferenceController preferenceController;

    private void Awake() {
        if(preferenceController == null)
        {
            return;
        }
        preferenceController.SwitchResolution(preferenceController.GetCurrentResolutionIndex());
    }
}
