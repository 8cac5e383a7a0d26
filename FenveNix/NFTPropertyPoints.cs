/*
 * Serializable point-budget data edited in an asset. NFTPropertyPoints holds NftTypeProperties
 * entries keyed by type name, each with a point cap and a list of main properties. Each main
 * property carries slider and dropdown secondary properties that share the BaseNFTSecondary name
 * and property id. GetProperties picks a type's entry by name, and GetAllProprieties merges the
 * two secondary arrays into one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class NftTypeProperties
{
    public string name;
    public int maxAllowedPoints;
    public NFTProperties[] properties;
}

[Serializable]
public class NFTProperties
{
    /// <summary>
    /// Range limits the value only in the Inspector; values set from code are not clamped.
    /// </summary>
    [Range(0,1)]
    public float weigthValue;

    public int totalPoints;

    public ENftMainProperty mainProperty;

    /// <summary>
    /// FormerlySerializedAs lets assets saved under the old field name secondaryProperties still
    /// load into this field.
    /// </summary>
    [FormerlySerializedAs("secondaryProperties")] public NFTSecondaryPropertySlider[] secondaryPropertiesSlider;
    public NFTSecondaryPropertyDropdown[] secondaryPropertiesDropdown;

    public List<BaseNFTSecondary> GetAllProprieties()
    {
        // Dropdowns come first, then sliders. Both arrays must be non-null, because the List
        // constructor and AddRange throw ArgumentNullException on null.
        List<BaseNFTSecondary> baseNftSecondaries = new List<BaseNFTSecondary>(secondaryPropertiesDropdown);
        baseNftSecondaries.AddRange(secondaryPropertiesSlider);
        return baseNftSecondaries;
    }
}

[Serializable]
public class NFTSecondaryPropertySlider : BaseNFTSecondary
{
    [Range(0, 1)]
    public float weigthValue;

    public float minValue;
    public float maxValue;

    public string minValueName;
    public string maxValueName;

    public bool isWholeNumber;

    public bool ReadOnly;
    public string TooltipMessage;
}

[Serializable]
public class NFTSecondaryPropertyDropdown : BaseNFTSecondary
{

    public string[] types;
    public string TooltipMessage;
}

[Serializable]
public class BaseNFTSecondary
{
    public string propertyName;
    public ENftSecondaryProperty property;
}


[CreateAssetMenu(fileName = "NFTPropertyPointResource", menuName = "StudioTools/NFT NFTProperty Points Resource", order = 1)]
public class NFTPropertyPoints : ScriptableObject
{
    [FormerlySerializedAs("types")] public NftTypeProperties[] typeProperties;
    public string[] sensitiveContentTags;

    public NftTypeProperties GetProperties(string nftType)
    {
        // The name must match exactly and is case-sensitive, so "car" does not find an entry named
        // "Car".
        NftTypeProperties[] prop = typeProperties.Where(x => x.name == nftType).ToArray();

        if (prop.Length == 0)
        {
            Debug.LogError($"No NFT properties found for type '{nftType}'");
            return null;
        }

        if (prop.Length > 1)
        {
            Debug.LogWarning($"Multiple NFT properties found for type '{nftType}'");
        }

        // With duplicates the entry earliest in the array wins: for two "Car" entries at index 1
        // and 3, index 1 is returned.
        return prop.First();
    }
}
