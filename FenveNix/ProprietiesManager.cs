/*
 * Builds the property panels for one IGA type and reads them back. InitializeProprieties finds the
 * type's groups by IGA_ID in the IGADataInformations asset and instantiates one BigPropertyCard
 * per group. GetTotalPoints and GetPropertieValues walk every card of every panel, and
 * ClearProperties destroys them all. Initialization returns early while any panel exists, so
 * ClearProperties has to run before switching to another type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = System.Object;

public class ProprietiesManager : MonoBehaviour
{
    [SerializeField]
    private BigPropertyCard bigCard;

    [SerializeField]
    private IGADataInformations properties;

    [SerializeField]
    private Transform content;

    public List<BigPropertyCard> bigCards;

    /// <summary>
    /// Sums GetCurrentPoints over all cards. The base version multiplies TotalPointsWithoutModifier
    /// by ModifierValue, so 10 points with a 1.5 modifier add 15.
    /// </summary>
    public float GetTotalPoints()
    {
        float totalPoints = 0;
        foreach (var bigCard in bigCards)
        {
            foreach(var propirti in bigCard.PropertiesCards)
            {
                totalPoints += propirti.GetCurrentPoints();
            }
        }
        return totalPoints;
    }

    public void ClearProperties()
    {
        if (bigCards.Count > 0)
        {
            foreach (var bigCard in bigCards)
            {
                // The null checks skip objects that are already destroyed. Both lists are emptied
                // here because Destroy only takes effect at the end of the frame.
                if (bigCard != null)
                {
                    foreach (var propirti in bigCard.PropertiesCards)
                    {
                        if (propirti != null)
                        {
                            Destroy(propirti.gameObject);
                        }
                    }

                    bigCard.PropertiesCards.Clear();
                    Destroy(bigCard.gameObject);
                }
            }
            bigCards.Clear();
        }
    }

    public void InitializeProprieties(string igaTypeID)
    {

        // Panels already exist, so the call is ignored even for a different IGA type.
        if (bigCards.Count > 0)
        {
            return;
        }

        var igainformation = GetProperties(igaTypeID);
        foreach(var group in igainformation)
        {
            BigPropertyCard bigCardObj = Instantiate(bigCard, content);
            bigCardObj.SetUpBigCard(group,igaTypeID);
            bigCards.Add(bigCardObj);
        }
    }

    /// <summary>
    /// Returns the groups of the first IGA entry, across all categories, whose IGA_ID equals the
    /// ID, or null when none does.
    /// </summary>
    private List<IGASecondaryInformation.PropertyGroups> GetProperties(string igaTypeID)
    {
        foreach (var igaCategory in properties.IGAInformations)
        {
            foreach (var igaData in igaCategory.IGASecondaryInformation)
            {
                if (igaData.IGA_ID == igaTypeID)
                {
                    return igaData.Properties;
                }
            }
        }
        return null;
    }


    /// <summary>
    /// Keys are property names with all whitespace removed. Values are boxed float points for
    /// slider and increase cards, a bool for toggles and a string for dropdowns.
    /// </summary>
    public Dictionary<string, object> GetPropertieValues()
    {
        Dictionary<string, object> propertiesValues = new Dictionary<string, object>();

        foreach(var group in bigCards)
        {
            foreach(var propertie in group.PropertiesCards)
            {
                if(propertie is SliderCard sliderCard)
                {
                    Debug.Log("Prop -> " + RemoveSpaces(sliderCard.PropertieName) + " || Points -> " + sliderCard.CurrentPoints.ToString());
                    // Names must stay distinct after whitespace removal, because Dictionary.Add
                    // throws ArgumentException on a repeat: "Max Speed" and "MaxSpeed" both become
                    // "MaxSpeed".
                    propertiesValues.Add(RemoveSpaces(sliderCard.PropertieName), sliderCard.CurrentPoints);
                }
                else if (propertie is IncreaseCard increaseCard)
                {
                    Debug.Log("Prop -> " + RemoveSpaces(increaseCard.PropertieName) + " || Points -> " + increaseCard.CurrentPoints.ToString());
                    propertiesValues.Add(RemoveSpaces(increaseCard.PropertieName), increaseCard.CurrentPoints);

                }
                else if (propertie is ToggleCard toggleCard)
                {
                    Debug.Log("Prop -> " + RemoveSpaces(toggleCard.PropertieName) + " || Points -> " + toggleCard.GetToggleValue().ToString());
                    propertiesValues.Add(RemoveSpaces(toggleCard.PropertieName), toggleCard.GetToggleValue());

                }
                else if (propertie is DropdownCard dropdownCard)
                {
                    Debug.Log("Prop -> " + RemoveSpaces(dropdownCard.PropertieName) + " || Points -> " + dropdownCard.GetDropdownValue());
                    propertiesValues.Add(RemoveSpaces(dropdownCard.PropertieName), dropdownCard.GetDropdownValue());

                }
            }
        }

        return propertiesValues;
    }
    
    /// <summary>
    /// Removes every whitespace character, tabs and line breaks included, so "Top Speed" becomes
    /// "TopSpeed".
    /// </summary>
    public static string RemoveSpaces(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return input; // Return the input as is if it's null or empty
        }
        return new string(input.Where(c => !Char.IsWhiteSpace(c)).ToArray());
    }

}
