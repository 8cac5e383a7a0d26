/*
 * Asset that lists categories, each pairing one primary type info with its list of secondary
 * infos, and offers lookups of either level by ID string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "All IGA Data Info", menuName = "FenveNix/All IGA Data", order = 1)]
public class IGADataInformations : ScriptableObject
{
    [Serializable]
    public struct IGACategory
    {
        public IGAPrimaryTypeInfo IGATypeInformation;
        public List<IGASecondaryInformation> IGASecondaryInformation;
    }
    public List<IGACategory> IGAInformations;

    /// <summary>
    /// Returns the first category whose CatergoryID equals ID; with no match it returns a default
    /// struct whose type info and list are both null.
    /// </summary>
    public IGACategory GetPrimaryType(string ID)
    {
        foreach (var item in IGAInformations)
        {
            if (item.IGATypeInformation.CatergoryID == ID)
            {
                return item;
            }
        }
        return new IGACategory();
    }

    /// <summary>
    /// Walks every category's secondary list in order and returns the first entry with a matching
    /// IGA_ID, or null if none matches.
    /// </summary>
    public IGASecondaryInformation GetSecondaryType(string ID)
    {
        foreach (var item in IGAInformations)
        {
            foreach (var inner in item.IGASecondaryInformation)
            {
                if (inner.IGA_ID == ID)
                {
                    return inner;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Only the first category with a matching CatergoryID decides; an unknown ID yields false.
    /// </summary>
    public bool VerifyIfIGAisCommingSoon(string ID)
    {
        foreach(var type in IGAInformations)
        {
            if(ID == type.IGATypeInformation.CatergoryID)
            {
                return type.IGATypeInformation.isIGAComingSoon;
            }
        }
        return false;
    }
}
