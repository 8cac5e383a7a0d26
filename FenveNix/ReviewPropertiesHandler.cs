/*
 * Shows the current garage NFT's properties for review. On enable it finds the property groups of
 * the NFT's selected secondary type in dataInfo, creates one group panel per group under
 * pointsCardRoot and shows the total points. On disable every panel is destroyed, so each enable
 * builds a fresh set.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ReviewPropertiesHandler : MonoBehaviour
{
    public IGADataInformations dataInfo;
    public TMP_Text totalPointsLabel;

    public BigCarReview BigCardReviewPrefab;

    public List<BigCarReview> _createdBigCardReviewLabels;
    public Transform pointsCardRoot;
    // Start is called before the first frame update
    void Awake()
    {
        _createdBigCardReviewLabels = new List<BigCarReview>();
    }

   private void OnEnable()
    {
        if(GarageStorageData.Instance == null)
        {
            return;
        }

        if (GarageStorageData.Instance.GetCurrentNFT() != null)
        {
            var nftData = GarageStorageData.Instance.GetCurrentNFT();
            DisplayProperties(nftData);

            // The "000" format pads to at least three digits, so 7 shows as "007"; larger values
            // show all their digits.
            totalPointsLabel.text = nftData.TotalPoints.ToString("000");
        }
    }

    private void OnDisable()
    {
        if (_createdBigCardReviewLabels.Count > 0)
        {
            foreach (var item in _createdBigCardReviewLabels)
            {
                Destroy(item.gameObject);
            }

            _createdBigCardReviewLabels.Clear();
        }
    }

    void DisplayProperties(NftDetails currentNFT)
    {
        if (currentNFT == null)
            return;

        // Without a selected type id there is nothing to show.
        if (string.IsNullOrEmpty(currentNFT.IGASelectedSecondaryType.IGA_ID))
            return;

        var propertyGroupsList = GetProperties(currentNFT.IGASelectedSecondaryType.IGA_ID);

        if (propertyGroupsList == null)
            return;

        foreach (var propGroups in propertyGroupsList)
        {
            var temp = Instantiate(BigCardReviewPrefab, pointsCardRoot);
            temp.SetUpBigCard(propGroups, currentNFT);
            _createdBigCardReviewLabels.Add(temp);
        }

    }

    /// <summary>
    /// Returns the Properties of the first type, across all categories, whose IGA_ID equals the id
    /// exactly. Returns null if none does.
    /// </summary>
    List<IGASecondaryInformation.PropertyGroups> GetProperties(string igaTypeID)
    {
        foreach (var igaCategory in dataInfo.IGAInformations)
        {
            foreach (var igaType in igaCategory.IGASecondaryInformation)
            {
                if (igaType.IGA_ID == igaTypeID)
                {
                    return igaType.Properties;
                }
            }
        }

        return null;
    }

    public void ResetUI()
    {
        // Resets only the total label; any panels stay until OnDisable.
        totalPointsLabel.text = "000";
    }
}
