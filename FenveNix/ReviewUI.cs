/*
 * Rebuilds a review message every frame from the NFT held by NFTPropertiesHandler, with its four
 * point values summed, and can spawn an alert window initialized with a given message.
 */
using FenveNix.UI;
using TMPro;
using UnityEngine;

public class ReviewUI : MonoBehaviour
{
    public GameObject alertWindowPrefab;

    private string message;

    private void Update()
    {
        NFTPoints point = NFTPropertiesHandler.PropertiesHandler.createdNFT;

        // For example, 5, 3, 2 and 0 sum to 10.
        int totalPoint = point.AttackPoints + point.WeightPoints + point.EfficiencyPoints + point.AmmoPoints;

        message = string.Format("NFT Review. Name: {0}, Type of NFT: {1} - {2}, Spent Point: {3}, TALDEREN Cost {4}.",
            point.name, point.TypeProperties, point.SubTypeProperties, totalPoint, "");

    }

    public void GenerateAlertWindow(GarageWindow.DisplayMessage alertInfo)
    {
        var window = Instantiate(alertWindowPrefab).GetComponent<AlertWindow>();
        window.Initialize(alertInfo);
    }
}
