/*
 * On every Show, destroys the old subtype toggles and rebuilds them from the category that the
 * primary step stored on the current item. _secondaryTypes is kept index-aligned with the toggles,
 * and the previous pick is reselected by id when it is still listed. Picking a toggle records the
 * subtype and restarts thirdTypeView. LoadContent preselects the subtype held in the save data and
 * records the baseline. ValidateView needs a pick and stores it on the current item, and it asks
 * thirdTypeView to store its choice only when the subtype has third types. Change detection
 * combines this step's baseline with thirdTypeView's own check.
 */
using System.Collections.Generic;
using FenveNix.UI;
using UnityEngine;

/// <summary>
/// Type step: lists the subtypes of the current item's category. Picking one opens its third-type
/// choice below; passing the step stores the chosen subtype (and third type, when it has any) on
/// the current item.
/// </summary>
public class ChooseSecondaryTypeView : ValidatableView
{
    public MultiToggleElement secondaryNftTypeSelector;
    public NftTypeToggle nftTypeToggleBase;
    public ThirdTypeView thirdTypeView;

    public NftDetails.IGAType _selectedSecondaryNftType;
    /// <summary>
    /// Empty until a subtype is loaded or passed; while it is empty, only thirdTypeView can report
    /// a change.
    /// </summary>
    private string _savedSecondaryNftTypeId = string.Empty;

    private readonly List<NftDetails.IGAType> _secondaryTypes = new List<NftDetails.IGAType>();
    private readonly List<NftTypeToggle> _createdToggles = new List<NftTypeToggle>();

    public override void Show(Dictionary<string, object> args = null)
    {
        base.Show(args);
        GarageManager.instance.header.SetHeaderText("Choose IGA Type");
        FillSecondaryNftTypeToggles();
    }

    private void FillSecondaryNftTypeToggles()
    {
        // Removed at once (Destroy waits for the frame's end), so UpdateToggles and the selection below find only the
        // new toggles.
        foreach (NftTypeToggle toggle in _createdToggles)
        {
            DestroyImmediate(toggle.gameObject);
        }
        // Both lists are cleared together so that index i of the rebuilt selector again matches
        // entry i.
        _createdToggles.Clear();
        _secondaryTypes.Clear();

        // Relies on ChoosePrimaryTypeView.ValidateView having stored the category on the current
        // item first.
        string primaryId = GarageStorageData.Instance.GetCurrentNFT().IGASelectedPrimaryType.IGA_ID;
        IGADataInformations.IGACategory category = GarageManager.instance.IGAInformation.GetPrimaryType(primaryId);
        // A category with no subtype list produces no toggles, but the selector is still updated
        // and the listener still attached.
        if (category.IGASecondaryInformation != null)
        {
            foreach (IGASecondaryInformation secondary in category.IGASecondaryInformation)
            {
                NftTypeToggle newToggle = Instantiate(nftTypeToggleBase, secondaryNftTypeSelector.transform);
                newToggle.InitializeToggle(secondary.isIGAComingSoon, secondary.TypeIcon, secondary.TypeLabel, secondary.TooltipText);

                NftDetails.IGAType type = new NftDetails.IGAType();
                type.InitializeType(secondary.IGA_ID, secondary.IGAName, secondary.TypeLabel);

                _secondaryTypes.Add(type);
                _createdToggles.Add(newToggle);
            }
        }

        secondaryNftTypeSelector.UpdateToggles();
        // This method runs on each Show, so the handler is removed before it is added; without
        // that it would be called once more for every visit.
        secondaryNftTypeSelector.OnValueChanged.RemoveListener(OnSecondaryTypeChanged);
        secondaryNftTypeSelector.OnValueChanged.AddListener(OnSecondaryTypeChanged);

        // The id of the earlier pick survives the rebuild; when the new list lacks that id, no
        // toggle is selected here.
        int selected = _secondaryTypes.FindIndex(type => type.IGA_ID == _selectedSecondaryNftType.IGA_ID);
        if (selected != -1)
        {
            secondaryNftTypeSelector.SetValue(selected);
        }
    }

    public void OnSecondaryTypeChanged(int selected)
    {
        // selected is an index into the list rebuilt above, in the category's subtype order.
        _selectedSecondaryNftType = _secondaryTypes[selected];

        // Reopening the third-type list rebuilds it for the new subtype.
        thirdTypeView.ResetScreenUI();
        thirdTypeView.gameObject.SetActive(false);
        thirdTypeView.gameObject.SetActive(true);
    }

    public override void LoadContent()
    {
        base.LoadContent();
        NftData.NFT_Type secondaryType = Save_Load.instance.currentData.secondaryType;
        if (secondaryType == null)
        {
            return;
        }

        int index = _secondaryTypes.FindIndex(type => type.IGA_ID == secondaryType.TypeId);
        if (index != -1)
        {
            secondaryNftTypeSelector.SetValue(index, true, true);
            _savedSecondaryNftTypeId = secondaryType.TypeId;
        }
    }

    public override bool VerifyIfHadChanges()
    {
        // && binds tighter than ||, so the result is true when this step's pick differs from a
        // non-empty baseline, or whenever thirdTypeView reports changes, whether or not a baseline
        // exists.
        return _savedSecondaryNftTypeId != string.Empty && _selectedSecondaryNftType.IGA_ID != _savedSecondaryNftTypeId
               || thirdTypeView.VerifyIfTheresAnyChanges();
    }

    public override void ResetScreen()
    {
        base.ResetScreen();
        _selectedSecondaryNftType = new NftDetails.IGAType();
        _savedSecondaryNftTypeId = string.Empty;
        // Clears the third-type choice as well, so it does not carry over into the next item.
        thirdTypeView.ResetScreenUI();
    }

    public override bool ValidateView(out string validationError, bool goBack = false, bool goFowardOnly = false)
    {
        validationError = string.Empty;

        // Going back stores neither the subtype nor a third type.
        if (goBack)
        {
            return true;
        }

        if (string.IsNullOrEmpty(_selectedSecondaryNftType.IGA_ID))
        {
            validationError = "Choose a type for your asset!";
            return false;
        }

        // The subtype is stored before the third-type check, which looks the subtype up again by
        // id in the IGA information.
        GarageStorageData.Instance.GetCurrentNFT().IGASelectedSecondaryType = _selectedSecondaryNftType;
        IGASecondaryInformation secondary = GarageManager.instance.IGAInformation.GetSecondaryType(_selectedSecondaryNftType.IGA_ID);
        // SetThirdType runs only for a subtype with at least one third type; a missing or empty
        // list skips it.
        if (secondary != null && secondary.ThirdTypeList != null && secondary.ThirdTypeList.Count > 0)
        {
            thirdTypeView.SetThirdType();
        }
        _savedSecondaryNftTypeId = _selectedSecondaryNftType.IGA_ID;
        return true;
    }
}
