/*
 * Designer-made asset for a dropdown property: texts, the choice strings that become its options,
 * and a points value. A list with no choices yields no card.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Property Info", menuName = "FenveNix/Properties/DropdownProperty", order = 1)]
public class DropdownProperty : ScriptableObject
{
    [Header("Text")]
    public string PropertyLabel;

    public string PropertyName;

    public string PropertyID;

    public string TooltipMessage;

    public List<string> DropdownValues;

    [Header("Balancing")]
    public float PropertyPointsPerValue;
 }
