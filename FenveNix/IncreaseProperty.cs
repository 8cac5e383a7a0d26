/*
 * Designer-made asset for an increase property: texts, the amount added per value, points per
 * value, and flags passed to IncreaseCard to skip points or allow only whole numbers.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Property Info", menuName = "FenveNix/Properties/IncreaseProperty", order = 1)]

public class IncreaseProperty : ScriptableObject
{
    public bool DontUsePoints = false;
    public bool OnlyIntegerValues = false;

    [Header("Text")]
    public string PropertyLabel;

    public string PropertyName;

    public string PropertyID;

    public string PropertyType;

    public string TooltipMessage;

    public float IncreasePerValue;

    [Header("Balancing")]
    public float PropertyPointsPerValue;
}
