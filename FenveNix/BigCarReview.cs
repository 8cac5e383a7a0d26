/*
 * Builds one summary panel for a property group. The title shows the group name, and each property
 * in the group becomes a child card under RootTransform whose value is read from the given
 * NftDetails. Slider and increase properties become NumberCards showing a number, while toggle and
 * dropdown properties become WordCards showing text. Values are looked up by the property name
 * with its whitespace removed. Every created card is kept in a list that Awake creates, so Awake
 * must run before SetUpBigCard; instantiating an active prefab runs it straight away.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;


public class BigCarReview : MonoBehaviour
{
    
    [Header("Text")]
    public TextMeshProUGUI BigCardTitle;

    [Header("Prefabs")]
    public WordCard wordCardPrefab;
    public NumberCard numberCardPrefab;

    [Header("Root")]
    public Transform RootTransform;

    /// <summary>
    /// Cards made by SetUpBigCard. Nothing here removes them, so calling SetUpBigCard again appends
    /// new cards and keeps the earlier ones.
    /// </summary>
    List<PreviewCard> PreviewCard;

    private void Awake()
    {
        PreviewCard = new List<PreviewCard>();
    }

    /// <summary>
    /// Removes every whitespace character, not only spaces, so "Flight Time" becomes "FlightTime".
    /// Null or empty input comes back unchanged.
    /// </summary>
    public static string RemoveSpaces(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return input;
        }

        return new string(input.Where(c => !char.IsWhiteSpace(c)).ToArray());
    }

    /// <summary>
    /// Set up the properties information of a group
    /// </summary>
    /// <param name="propertyGroup"></param>
    /// <param name="currentNFT"></param>
    public void SetUpBigCard(IGASecondaryInformation.PropertyGroups propertyGroup,NftDetails currentNFT)
    {
        BigCardTitle.text = propertyGroup.GroupName;
        
        // A property whose data is none of the four handled types creates no card.
        foreach(var prop in propertyGroup.Properties)
        {
            var input = prop.PropertieData;

            if(input is SliderProperty)
            {
                var sliderProperty = (SliderProperty)input;
                NumberCard card = Instantiate(numberCardPrefab, RootTransform);


                // The value comes back boxed, and the is checks below match its exact type. A
                // double, a long or null therefore sets nothing up, but the card is still created
                // and listed with its prefab contents.
                var getPoints = currentNFT.GetPropertyPoint<object>(RemoveSpaces(sliderProperty.PropertyName));

                if(getPoints is float)
                {
                  
                    float points = (float)getPoints;
                    card.SetUpCard(sliderProperty.PropertyName, sliderProperty.PropertyType, points, propertyGroup.PropertyColor);
                }
                else if(getPoints is int)
                {
                    int points = (int)getPoints;
                    // NumberCard.SetUpCard takes a float, so the int is widened, e.g. 3 is shown
                    // as "3".
                    card.SetUpCard(sliderProperty.PropertyName, sliderProperty.PropertyType, points, propertyGroup.PropertyColor);
                }

                PreviewCard.Add(card);
            }
            else if(input is ToggleProperty)
            {
                var toggleProperty = (ToggleProperty)input;
     
                WordCard card = Instantiate(wordCardPrefab, RootTransform);

                // Comparing to true means any stored value that is not true shows "No".
                if (currentNFT.GetPropertyPoint<bool>(RemoveSpaces(toggleProperty.PropertyName)) == true)
                {

                    card.SetUpCard(toggleProperty.PropertyName, "Yes" , propertyGroup.PropertyColor);
                }
                else
                {
                    card.SetUpCard(toggleProperty.PropertyName, "No", propertyGroup.PropertyColor);
                }

                PreviewCard.Add(card);


            }
            else if(input is DropdownProperty)
            {
                var dropdownProperty = (DropdownProperty)input;

                WordCard card = Instantiate(wordCardPrefab, RootTransform);

                string currentValue = currentNFT.GetPropertyPoint<string>(RemoveSpaces(dropdownProperty.PropertyName));
                card.SetUpCard(dropdownProperty.PropertyName, currentValue, propertyGroup.PropertyColor);

                PreviewCard.Add(card);

            }
            else if(input is IncreaseProperty)
            {
                var increaseProperty = (IncreaseProperty)input;

                NumberCard card = Instantiate(numberCardPrefab, RootTransform);


                // Same boxed lookup as for sliders; only float or int values fill the card.
                var getPoints = currentNFT.GetPropertyPoint<object>(RemoveSpaces(increaseProperty.PropertyName));

                if (getPoints is float)
                {

                    float points = (float)getPoints;
                    card.SetUpCard(increaseProperty.PropertyName, increaseProperty.PropertyType, points, propertyGroup.PropertyColor);
                }
                else if (getPoints is int)
                {
                    int points = (int)getPoints;
                    card.SetUpCard(increaseProperty.PropertyName, increaseProperty.PropertyType, points, propertyGroup.PropertyColor);
                }

                PreviewCard.Add(card);
            }
        }




    }
}
