/*
 * Editor-created asset with background and toggle colors for default, danger and empty states,
 * plus the step numbers treated as danger. It has no logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GarageBreadscrumSettings", menuName = "StudioTools/Garage Breadscrum Settings", order = 1)]
public class BreadscrumSettings : ScriptableObject
{
    [Header("Color Scheme Background")]
    public Color DefaultColor_bg = new Color();
    public Color DangerColor_bg = new Color();
    public Color EmptyColor_bg = new Color();

    [Header("Color Scheme Toggle")]
    public Color DefaultColor_toggle = new Color();
    public Color DangerColor_toggle = new Color();

    [Header("Steps Numbers Settings")]
    public List<int> DangerStepNumber = new List<int>();
}
