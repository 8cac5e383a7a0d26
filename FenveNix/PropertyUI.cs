using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PropertyUI : MonoBehaviour
{
    public List<GameObject> cardSlices = new List<GameObject>();

    public GameObject cardSlicePrefab;
    public GameObject propertyCardPrefab;
    public GameObject propertySliderPrefab;
    public GameObject propertyDropdownPrefab;

    List<GameObject> propertyCards = new List<GameObject>();

    public GameObject cardSliceParent;

    GameObject currentCardSlice;

    GameObject cardPrefabContentObject;
    TextMeshProUGUI cardPrefabTitleText;
    GameObject cardPrefabInnerContent;

    /// <summary>
    /// Cards are grouped into slices of at most three; a new slice starts when there is none yet or
    /// the current one already holds three.
    /// </summary>
    public void CreateCard(string name, CardInfo cardInfo)
    {
        //Instantiate the prefab to serve as a parent to all the ui elements in the current card.
        GameObject currentCard = Instantiate(propertyCardPrefab);

        //Instantiate the ui elements dependent on the type.

        foreach (PropertyCardData data in cardInfo.categories)
        {
            if (data.isDropdown == true)
            {
                // cardPrefabInnerContent is never assigned here, so this parent has to be set
                // before cards are created.
                Instantiate(propertyDropdownPrefab, cardPrefabInnerContent.transform);
            }

            else
            {
                Instantiate(propertySliderPrefab, cardPrefabInnerContent.transform);
            }
        }

        //instantiate a new card slice.

        //First check if there's no card slices.

        if (cardSliceParent.transform.childCount <= 0)
        {
            GameObject gObj = Instantiate(cardSlicePrefab, cardSliceParent.transform);
            currentCard.transform.SetParent(gObj.transform);
            cardSlices.Add(gObj);
            currentCardSlice = gObj;
            propertyCards.Add(currentCard);
        }
        //Then check if the current card slice is full by verifying how many child card slices are there.
        else if (currentCardSlice.transform.childCount >= 3)
        {
            GameObject gObj = Instantiate(cardSlicePrefab, cardSliceParent.transform);

            //set it as parent of the cards.
            currentCard.transform.SetParent(gObj.transform);

            cardSlices.Add(gObj);
            currentCardSlice = gObj;

            propertyCards.Add(currentCard);
        }
        else //adds the card to the current card slice
        {
            // Unlike the branches above, this sets parent directly instead of calling SetParent.
            currentCard.transform.parent = currentCardSlice.transform;

            propertyCards.Add(currentCard);
        }
    }
}

public class CardInfo
{
    public PropertyCardData[] categories; //The fields to be rendered in the card
}

public class PropertyCardData
{
    public bool isDropdown;
}
