/*
 * Builds one toggle per enabled category from the garage manager's IGA information the first time
 * the step is shown. A parallel list of IGAType values lets a selector index map straight to a
 * category, and the selector's value-changed event copies the picked entry into
 * _selectedPrimaryNftType. LoadContent preselects the category held in the save data and records
 * its id as the saved baseline. ValidateView rejects a missing or coming-soon pick; otherwise it
 * writes the pick onto the current item in GarageStorageData and makes it the new baseline.
 */
using System.Collections.Generic;
using FenveNix.UI;
using UnityEngine;

/// <summary>
/// Category step: lists the enabled categories of the IGA data. Passing the step stores the chosen
/// category on the current item; a category that is still coming soon cannot be passed.
/// </summary>
public class ChoosePrimaryTypeView : ValidatableView
{
    public MultiToggleElement primaryNftTypeSelector;
    public NftTypeToggle nftTypeToggleBase;

    public NftDetails.IGAType _selectedPrimaryNftType;
    /// <summary>
    /// Empty until a category is loaded from the save data or the step is passed; while it is
    /// empty, VerifyIfHadChanges reports no changes.
    /// </summary>
    private string _savedPrimaryNftTypeId = string.Empty;

    /// <summary>
    /// Filled in the same order as the toggles are instantiated, so the selector's index picks the
    /// matching entry.
    /// </summary>
    private readonly List<NftDetails.IGAType> _primaryTypes = new List<NftDetails.IGAType>();
    private readonly List<NftTypeToggle> _createdToggles = new List<NftTypeToggle>();

    public override void Show(Dictionary<string, object> args = null)
    {
        base.Show(args);
        GarageManager.instance.header.SetHeaderText("Choose IGA Category");
        FillPrimaryNftTypeToggles();
    }

    /// <summary>
    /// The categories do not change, so the toggles are made once.
    /// </summary>
    private void FillPrimaryNftTypeToggles()
    {
        // Returning here on a later Show also keeps the value-changed listener from being added a
        // second time.
        if (_createdToggles.Count > 0)
        {
            return;
        }

        foreach (IGADataInformations.IGACategory category in GarageManager.instance.IGAInformation.IGAInformations)
        {
            IGAPrimaryTypeInfo primary = category.IGATypeInformation;
            // Disabled categories get neither a toggle nor an entry, so the two lists stay
            // aligned; with A enabled, B disabled and C enabled, index 1 is C.
            if (!primary.isIGAEnable)
            {
                continue;
            }

            NftTypeToggle newToggle = Instantiate(nftTypeToggleBase, primaryNftTypeSelector.transform);
            // Coming-soon categories still get a toggle; ValidateView is what refuses them.
            newToggle.InitializeToggle(primary.isIGAComingSoon, primary.TypeIcon, primary.TypeLabel, primary.TooltipText);

            NftDetails.IGAType type = new NftDetails.IGAType();
            type.InitializeType(primary.CatergoryID, primary.CategoryName, primary.TypeLabel);

            _primaryTypes.Add(type);
            _createdToggles.Add(newToggle);
        }

        primaryNftTypeSelector.UpdateToggles();
        primaryNftTypeSelector.OnValueChanged.AddListener(OnPrimaryTypeChanged);
    }

    public void OnPrimaryTypeChanged(int selected)
    {
        _selectedPrimaryNftType = _primaryTypes[selected];
    }

    public override void LoadContent()
    {
        base.LoadContent();
        NftData.NFT_Type primaryType = Save_Load.instance.currentData.primaryType;
        if (primaryType == null)
        {
            return;
        }

        // Matched by id; when the saved id is not among the enabled categories, nothing is
        // preselected and the baseline stays empty.
        int index = _primaryTypes.FindIndex(type => type.IGA_ID == primaryType.TypeId);
        if (index != -1)
        {
            primaryNftTypeSelector.SetValue(index, true, true);
            _savedPrimaryNftTypeId = primaryType.TypeId;
        }
    }

    public override bool VerifyIfHadChanges()
    {
        // Saved "x" with "y" selected gives true; with no baseline it is false whatever is
        // selected.
        return _savedPrimaryNftTypeId != string.Empty && _selectedPrimaryNftType.IGA_ID != _savedPrimaryNftTypeId;
    }

    public override void ResetScreen()
    {
        base.ResetScreen();
        // A fresh IGAType counts as no pick: ValidateView rejects it when its id is null or empty.
        _selectedPrimaryNftType = new NftDetails.IGAType();
        _savedPrimaryNftTypeId = string.Empty;
    }

    public override bool ValidateView(out string validationError, bool goBack = false, bool goFowardOnly = false)
    {
        validationError = string.Empty;

        // Going back skips every check and stores nothing on the current item.
        if (goBack)
        {
            return true;
        }

        if (string.IsNullOrEmpty(_selectedPrimaryNftType.IGA_ID))
        {
            validationError = "Choose a category for your asset!";
            return false;
        }

        if (GarageManager.instance.IGAInformation.VerifyIfIGAisCommingSoon(_selectedPrimaryNftType.IGA_ID))
        {
            validationError = "This category is coming soon!";
            return false;
        }

        // Only here does the pick reach the current item; ChooseSecondaryTypeView reads this value
        // to list the subtypes.
        GarageStorageData.Instance.GetCurrentNFT().IGASelectedPrimaryType = _selectedPrimaryNftType;
        _savedPrimaryNftTypeId = _selectedPrimaryNftType.IGA_ID;
        return true;
    }
}
