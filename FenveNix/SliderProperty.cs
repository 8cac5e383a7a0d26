/*
 * Designer-made asset for a slider property: texts including end labels, the minimum and maximum,
 * whole-number and Increase/Decrease settings, and a balancing value. BigPropertyCard passes all
 * of them to SliderCard.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Property Info", menuName = "FenveNix/Properties/SliderProperty", order = 1)]

public class SliderProperty : ScriptableObject
{

    [Header("Type")]
    public SliderType Type;
    public bool isWholdeNumbers = false;

    [Header("Text")]
    public string PropertyLabel;

    public string PropertyName;

    public string PropertyID;

    public string PropertyType;

    public string TooltipMessage;

    public string MinName;

    public string MaxName;

    [Header("Constants")]
    public float MinValue;

    public float MaxValue;

    [Header("Balancing")]
    public float PropertiesModifierBalance;

    public enum SliderType
    {
        Increase,
        Decrease
    }
}
