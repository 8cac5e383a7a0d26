/*
 * Asset describing one category: its name and ID, a label and icon, enable and coming-soon flags,
 * and tooltip text.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = System.Random;

[CreateAssetMenu(fileName = "IGA Category Information", menuName = "FenveNix/IGAs/IGA Category Information", order = 1)]
public class IGAPrimaryTypeInfo : ScriptableObject
{
    public string CategoryName;
    public string CatergoryID;

    [Header("Information")]
    public string TypeLabel;

    public Sprite TypeIcon;

    public bool isIGAEnable;
    public bool isIGAComingSoon;

    [Header ("Tooltip")]
    public string TooltipText;
}
