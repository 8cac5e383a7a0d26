/*
 * Asset describing one third-level IGA type. It holds the label and icon handed to its toggle, the
 * name matched against saved data, an ID, and a coming-soon flag passed to the toggle.
 */
using FenveNix.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using static NftDetails;

[CreateAssetMenu(fileName = "IGA Third Type", menuName = "FenveNix/IGAs/IGA Third Type", order = 1)]
public class ThirdTypeScriptableObject : ScriptableObject
{
    public string ThirdTypeLabel;
    public string ThirdTypeName;
    public string ThirdTypeID;
    public Sprite IconType;

    public bool isComingSoon;
}
