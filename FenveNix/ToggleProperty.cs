/*
 * Designer-made asset for a toggle property: texts including a toggle statement, points per value
 * and its modifier, all passed to ToggleCard.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Property Info", menuName = "FenveNix/Properties/ToggleProperty", order = 1)]
public class ToggleProperty : ScriptableObject
{
    [Header("Text")]
    public string PropertyLabel;

    public string PropertyName;

    public string PropertyID;

    public string TooltipMessage;

    public string ToggleStatement;

    [Header("Values")]
    public float PointsPerValue;

    [Header("Balancing")]
    public float PropertyPointsPerValueModifier;
}
