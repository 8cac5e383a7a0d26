/*
 * Shows the third-level type choices for the secondary type selected in fatherView, with one
 * toggle per ThirdTypeScriptableObject inside a MultiToggleElement. igaType and _createdToggles
 * are filled together, so an index from the selector addresses both. Once built, alreadyloaded
 * blocks any rebuild until ResetScreenUI clears it. Selections arrive through
 * OnIGATypeChangedThirdType, and SetThirdType writes the chosen entry into the save data and the
 * current NFT.
 */
using FenveNix.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Events;
using System;

public class ThirdTypeView : MonoBehaviour
{
    /// <summary>
    /// Kept parallel to igaType: entry i of each comes from the same ThirdTypeScriptableObject.
    /// </summary>
    List<NftTypeToggle> _createdToggles;

    public Image selectedPrimaryImage;
    public TMP_Text selectedPrimaryText;

    [Space]
    public MultiToggleElement thirdNftTypeSelector;
    public NftTypeToggle nftTypeToggleBase;

    List<NftDetails.IGAType> igaType;
    /// <summary>
    /// Both hold the type name of the latest selection. The saved one is what SetThirdType writes
    /// and what VerifyIfTheresAnyChanges compares against.
    /// </summary>
    string _SavedselectedThirdNftType;
    string _selectedThirdNftType;
    /// <summary>
    /// Index into igaType used by SetThirdType. It is 0 until a selection arrives.
    /// </summary>
    int selectedIndex;

    //Fater view
    public ChooseSecondaryTypeView fatherView;
    public bool alreadyloaded;
    void Awake()
    {
        igaType = new List<NftDetails.IGAType>();
        _createdToggles = new List<NftTypeToggle>();

        if (_createdToggles == null)
            _createdToggles = new List<NftTypeToggle>();
    }

    private void Start()
    {
        // OnEnable has already filled and selected on the first activation.
        if (!alreadyloaded)
            FillSecondaryNftTypeToggles();
    }

    private void OnEnable()
    {
        if (alreadyloaded)
            return;

        // The header shows the icon and label of the parent secondary type, looked up by its
        // IGA_ID.
        selectedPrimaryImage.sprite = GarageManager.instance.IGAInformation.GetSecondaryType(fatherView._selectedSecondaryNftType.IGA_ID).TypeIcon;
        selectedPrimaryText.text = GarageManager.instance.IGAInformation.GetSecondaryType(fatherView._selectedSecondaryNftType.IGA_ID).TypeLabel;
        FillSecondaryNftTypeToggles();
        // LoadContent must run after the toggles are built, because it indexes igaType. The
        // SetValue below then applies selectedIndex, which is the last selection received or 0.
        LoadContent();
        thirdNftTypeSelector.SetValue(selectedIndex);
    }

    void FillSecondaryNftTypeToggles()
    {
        // Old toggles are destroyed and igaType is cleared together, so indices in both lists stay
        // aligned.
        if (_createdToggles.Any())
        {
            foreach (var toggle in _createdToggles)
            {
                Destroy(toggle.gameObject);
            }
            _createdToggles.Clear();
        }
        igaType.Clear();

        var nft = GarageStorageData.Instance.GetCurrentNFT();

        foreach(IGADataInformations.IGACategory igaCategory in GarageManager.instance.IGAInformation.IGAInformations)
        {
            foreach(IGASecondaryInformation igaSecondaryItem in igaCategory.IGASecondaryInformation)
            {
                // Only the secondary entry whose IGA_ID matches the parent selection contributes.
                // If several categories share that ID, each of them adds its third types.
                if(igaSecondaryItem.IGA_ID == fatherView._selectedSecondaryNftType.IGA_ID)
                {
                    foreach(ThirdTypeScriptableObject item in igaSecondaryItem.ThirdTypeList)
                    {
                        NftTypeToggle newDetailWeaponType = Instantiate(nftTypeToggleBase, thirdNftTypeSelector.transform);
                        newDetailWeaponType.InitializeToggle(item.isComingSoon, item.IconType ,item.ThirdTypeLabel, "");

                        NftDetails.IGAType type = new NftDetails.IGAType();
                        type.InitializeType(item.ThirdTypeID, item.ThirdTypeName, item.ThirdTypeLabel);

                        igaType.Add(type);
                        _createdToggles.Add(newDetailWeaponType);
                    }
                }
            }
        }
        
        thirdNftTypeSelector.UpdateToggles();

        // Removing the listener before adding it keeps a single subscription when the toggles are
        // rebuilt.
        thirdNftTypeSelector.OnValueChanged.RemoveListener(OnIGATypeChangedThirdType);
        thirdNftTypeSelector.OnValueChanged.AddListener(OnIGATypeChangedThirdType);

        alreadyloaded = true;
    }

    int GetSelectedIndex()
    {
        // Linear search of igaType for the current NFT's saved third type name, returning -1 when
        // it is absent.
        var nft = GarageStorageData.Instance.GetCurrentNFT();
        int i = 0;
        foreach (NftDetails.IGAType item in igaType)
        {
            if(item.IGATypeName == nft.IGASelectedThirdType)
            {
                return i;
            }
            i++;
        }
        return -1;
    }

    public void OnIGATypeChangedThirdType(int selected)
    {
        Debug.Log("");
        try
        {
            // The working and saved names both take the selected entry's IGATypeName, and
            // selectedIndex follows, so SetThirdType will use this entry.
            _selectedThirdNftType = _SavedselectedThirdNftType = igaType[selected].IGATypeName;
            selectedIndex = selected;
        }
        catch (IndexOutOfRangeException e)
        {
            Debug.LogWarning(e);
        }
    }

    public void SetThirdType()
    {
        NftDetails currentData = GarageStorageData.Instance.GetCurrentNFT();

        // Requires igaType to be filled and selectedIndex to fall within it. The selection is
        // stored both in the save data and on the current NFT.
        Save_Load.instance.currentData.ThirdType = new NftData.NFT_Type(igaType[selectedIndex].IGA_ID, igaType[selectedIndex].IGATypeName, igaType[selectedIndex].IGA_ID);
        currentData.IGASelectedThirdType = _SavedselectedThirdNftType;
    }

    public bool VerifyIfTheresAnyChanges()
    {
        if (_createdToggles == null)
            return false;

        if (_createdToggles.Count == 0)
            return false;

        // Only toggles that are on are checked, so with none on no change is reported.
        foreach (NftTypeToggle nftTypeToggle in _createdToggles)
        {
            // Compares the saved type name with the toggle's type name; a difference counts as a change.
            if (nftTypeToggle.gameObject.GetComponent<Toggle>().isOn)
                if (_SavedselectedThirdNftType != igaType[_createdToggles.IndexOf(nftTypeToggle)].IGATypeName)
                    return true;
        }
        return false;
    }

    void LoadContent()
    {
        if (Save_Load.instance.isLoaded)
        {
            // The returned index is applied directly to igaType, so it relies on the saved name
            // belonging to this view's list.
            int index = GetTypeIndexbyName(Save_Load.instance.currentData.ThirdType.TypeName);
            if(index != -1)
            {
                // The loaded name is copied to the current NFT and to the working selection before
                // the selector moves to it.
                GarageStorageData.Instance.GetCurrentNFT().IGASelectedThirdType = _selectedThirdNftType = igaType[index].IGATypeName;
                thirdNftTypeSelector.SetValue(index, true, true);
                Debug.Log("Index -> " + index);
            }
        }
    }

    public int GetTypeIndexbyName(string ID)
    {
        // The index within its secondary type's list, as igaType holds that list.
        foreach (IGADataInformations.IGACategory item in GarageManager.instance.IGAInformation.IGAInformations)
        {
            foreach(IGASecondaryInformation igaSecondaryItem in item.IGASecondaryInformation)
            {
                // If the saved name is the third entry of a list, 2 is returned. The first match
                // across all categories wins.
                for (int j = 0; j < igaSecondaryItem.ThirdTypeList.Count; j++)
                {
                    if (igaSecondaryItem.ThirdTypeList[j].ThirdTypeName == ID)
                    {
                        return j;
                    }
                }
            }
        }
        return -1;
    }

    public void ResetScreenUI()
    {
        // Only clears the flag. The next OnEnable rebuilds the toggles and reloads the saved
        // content.
        alreadyloaded = false;
    }
}
