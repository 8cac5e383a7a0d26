/*
 * Fills one titled group panel with property cards. For each property in a PropertyGroups entry it
 * checks the runtime type of the property's data asset, instantiates the matching card prefab
 * under Content, sets it up with texts, the group color, balancing values and a parsed default,
 * and records it in PropertiesCards. ProprietiesManager reads that list to total points and
 * collect values. After the loop the garage manager's points-update event is raised so the screen
 * reflects the new cards.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static IGASecondaryInformation;

public class BigPropertyCard : MonoBehaviour
{
    [Header("Cards Types")]
    [SerializeField]
    private SliderCard sliderCardPrefab;

    [SerializeField]
    private IncreaseCard increaseCardPrefab;

    [SerializeField]
    private DropdownCard dropdownCardPrefab;

    [SerializeField]
    private ToggleCard toggleCardPrefab;

    [Header("References")]
    [SerializeField]
    private TextMeshProUGUI BigCardTitleLable;

    [SerializeField]
    private Transform Content;
    /// <summary>
    /// Cards created by SetUpBigCard, in property order. ProprietiesManager sums their points,
    /// reads their values and destroys them through this list, so a card missing from it is neither
    /// counted nor cleaned up.
    /// </summary>
    public List<PropritieCard> PropertiesCards;

    /// <summary>
    /// The type checks form an if-else chain, so a property whose data is none of the four asset
    /// types gets no card and raises no error. Cards are appended without clearing the list, so a
    /// second call on the same panel adds a second set.
    /// </summary>
    public void SetUpBigCard(PropertyGroups propertyGroup, string IGATypeID)
    {
        BigCardTitleLable.text = propertyGroup.GroupName;


        foreach (Property propertie in propertyGroup.Properties)
        {
            if (propertie.PropertieData is SliderProperty sliderData)
            {
                SliderCard slideCardObj = Instantiate(sliderCardPrefab, Content);
                // Slider cards get two balancing values: the asset's PropertiesModifierBalance and
                // the entry's BalancingModifier. The default comes from DefaultValueInFloat, so
                // unparsable text logs an error and starts the slider at 0.
                slideCardObj.SetUpCard(
                                            sliderData.PropertyLabel, 
                                            propertyGroup.PropertyColor, 
                                            sliderData.PropertyType, 
                                            sliderData.MaxName, 
                                            sliderData.MinName, 
                                            sliderData.MaxValue, 
                                            sliderData.MinValue, 
                                            sliderData.PropertiesModifierBalance, 
                                            propertie.BalancingModifier,
                                            sliderData.PropertyID,
                                            sliderData.PropertyName,
                                            sliderData.TooltipMessage,
                                            sliderData.Type,
                                            sliderData.isWholdeNumbers,
                                            propertie.DefaultValueInFloat()
                                      );
                PropertiesCards.Add(slideCardObj);
            }
            else if (propertie.PropertieData is ToggleProperty toggleData)
            {
                ToggleCard toggleCard = Instantiate(toggleCardPrefab, Content);
                // The toggle default comes from DefaultValueInBool; any text other than a
                // case-insensitive true or false logs an error and gives false.
                toggleCard.SetUpCard(
                                            toggleData.PropertyLabel, 
                                            propertyGroup.PropertyColor, 
                                            toggleData.ToggleStatement, 
                                            toggleData.PointsPerValue, 
                                            propertie.BalancingModifier, 
                                            toggleData.PropertyPointsPerValueModifier,
                                            toggleData.PropertyID,
                                            toggleData.PropertyName,
                                            toggleData.TooltipMessage,
                                            propertie.DefaultValueInBool()
                                      );
               PropertiesCards.Add(toggleCard);
            }
            else if (propertie.PropertieData is DropdownProperty dropdownData)
            {
                if (dropdownData.DropdownValues.Count == 0)
                {
                    // An empty dropdown list gets no card; later properties in the group
                    // still get theirs.
                    continue;
                }

                // Dropdown cards get no points or modifier values, only the option list and the
                // raw default string, which the card selects by matching option text.
                DropdownCard dropdownCard = Instantiate(dropdownCardPrefab, Content);
                dropdownCard.SetUpCard(
                                            dropdownData.PropertyLabel, 
                                            propertyGroup.PropertyColor, 
                                            dropdownData.DropdownValues,
                                            dropdownData.PropertyID,
                                            dropdownData.PropertyName,
                                            dropdownData.TooltipMessage,
                                            propertie.DefaultValue
                                      );
               PropertiesCards.Add(dropdownCard);
            }
            else if (propertie.PropertieData is IncreaseProperty increaseData)
            {
                // DontUsePoints and OnlyIntegerValues come straight from the asset, next to the
                // entry's BalancingModifier and the asset's PropertyPointsPerValue.
                IncreaseCard increaseCard = Instantiate(increaseCardPrefab, Content);
                increaseCard.SetUpCard(
                                             increaseData.DontUsePoints,
                                             increaseData.PropertyLabel, 
                                             propertyGroup.PropertyColor, 
                                             increaseData.PropertyType, 
                                             increaseData.IncreasePerValue, 
                                             propertie.BalancingModifier, 
                                             increaseData.PropertyPointsPerValue,
                                             increaseData.PropertyID,
                                             increaseData.PropertyName,
                                             increaseData.TooltipMessage,
                                             propertie.DefaultValueInFloat(),
                                             increaseData.OnlyIntegerValues
                                      );
                PropertiesCards.Add(increaseCard);
            }
        }

        // Raised after all cards exist so the totals cover the whole group; DropdownCard.SetUpCard
        // also raises it once per dropdown card during the loop.
        GarageManager.instance.UpdatePropertiesScreenPoints.Invoke();

    }
}
