/*
 * Fills a list with one entry per puppet that fits the saved secondary type, with preferred fits
 * first, and lets the user pick one. On enable it reads the saved type id and puppet id from
 * Save_Load, builds the entries once and outlines the saved puppet. Each pick writes the puppet id
 * into the current garage NFT. Picking a different puppet also stores the id in the saved data,
 * moves the outline and asks the editor's puppet controller to show that puppet.
 * ResetEditorLibrary destroys the entries so the next enable rebuilds them.
 */
using System.Collections.Generic;
using UnityEngine;


public class PuppetLibraryEditor : MonoBehaviour
{

    public PuppetDataInformation puppetsData;
    public PuppetChooserEditor baseElement;
    public RectTransform elementRoot;

    /// <summary>
    /// Entries created by the last fill. They are destroyed and cleared before a rebuild.
    /// </summary>
    List<PuppetChooserEditor> _createdElements = new List<PuppetChooserEditor>();
    string currentWeaponType;
    string currentWeaponID;
    string currentPuppetID;

    PuppetChooserEditor currentPuppet;

    /// <summary>
    /// Set after a fill so that later enables skip rebuilding. ResetEditorLibrary clears it, but
    /// only when entries exist.
    /// </summary>
    bool alreadyLoaded;

    public void ResetEditorLibrary()
    {
        if (_createdElements.Count != 0)
        {
            _createdElements.ForEach((x) => { Destroy(x.gameObject); });
            _createdElements.Clear();
            alreadyLoaded = false;
        }
    }

    private void OnEnable()
    {
        FillWithPuppets();
    }

    /// <summary>
    /// Outlines only the entry whose puppet id equals currentPuppetID and records that entry as
    /// currentPuppet. If no entry matches, currentPuppet keeps its old value.
    /// </summary>
    void UpdatePuppet()
    {
        foreach (var a in _createdElements)
        {
            if(a.puppetData.puppetId == currentPuppetID)
            {
                a.outlineImage.enabled = true;
                currentPuppet = a;
             
            }
            else
            {
                a.outlineImage.enabled = false;
            }
        }

        //This will update the puppet so the editor has updated display
        if(NftEditor.instance != null)
            NftEditor.instance.puppetController.ChangePuppet(currentPuppetID);
    }

    public void FillWithPuppets()
    {
        if (alreadyLoaded)
        {
            return;
        }

        // Without a Save_Load instance the ids keep the values they already had.
        if(Save_Load.instance != null)
        {

            currentWeaponType = Save_Load.instance.currentData.secondaryType.TypeName;
            currentWeaponType = currentWeaponType.Replace(" ", "");

            currentWeaponID = Save_Load.instance.currentData.secondaryType.secondaryId;

            currentPuppetID = Save_Load.instance.currentData.puppetInfo.PuppetID;
        }
        


        if (_createdElements.Count != 0)
        {
            _createdElements.ForEach((x) => { Destroy(x.gameObject); });
            _createdElements.Clear();
        }
        var OrderedList = OrderDataToPriority(puppetsData);

        foreach (var puppetData in OrderedList)
        {

            var temp = Instantiate(baseElement, elementRoot);
            temp.setPuppetInformation(puppetData.puppetName, puppetData.puppetImage);
            temp.preferedImage.enabled = VerifyIfIsPrefered(puppetData);

            // Only the saved puppet's entry is switched on here. The other entries keep the
            // prefab's outline state.
            if (puppetData.puppetId == currentPuppetID)
            {
                temp.outlineImage.enabled = true;
                currentPuppet = temp;
               
            }

            temp.puppetData = puppetData;
            // The lambda captures the loop variable, so each button picks its own puppet. The
            // NFT's PuppetID is written even when the clicked puppet is already the current one.
            temp.button.onClick.AddListener(() => { OnModelPicked(puppetData);

                GarageStorageData.Instance.GetCurrentNFT().PuppetID = puppetData.puppetId;
            });

            _createdElements.Add(temp);
        }

        alreadyLoaded = true;
    }

    /// <summary>
    /// Keeps only puppets that fit the current type and puts preferred ones ahead of the rest,
    /// keeping source order within each part. For example, categories holding A (fits), B (fits,
    /// preferred) and C (doesn't fit) give [B, A].
    /// </summary>
    private List<PuppetType> OrderDataToPriority(PuppetDataInformation puppetData)
    {
        var returnValue = new List<PuppetType>();
        var nonPrefList = new List<PuppetType>();

        foreach (PuppetCategoryType categories in puppetData.PuppetsData)
        {
            foreach (PuppetType puppet in categories.puppets)
            {
                if (VerifyIfCanUsePuppet(puppet))
                {
                    if (VerifyIfIsPrefered(puppet))
                    {
                        returnValue.Add(puppet);
                    }
                    else
                    {
                        nonPrefList.Add(puppet);
                    }
                }
            }
        }

        returnValue.AddRange(nonPrefList);

        return returnValue;
    }

    /// <summary>
    /// Matches IGA ids with spaces removed on both sides, so "AB 12" matches "AB12". A puppet with
    /// an empty CanFitIn is never usable.
    /// </summary>
    private bool VerifyIfCanUsePuppet(PuppetType puppetData)
    {
        foreach (var puppet in puppetData.CanFitIn)
        {
            if (puppet.IGA_ID.Replace(" ", "") == currentWeaponID.Replace(" ", ""))
            {
                return true;
            }


        }

        return false;
    }

    /// <summary>
    /// Same space-insensitive id match, checked against PreferedFitIn.
    /// </summary>
    private bool VerifyIfIsPrefered(PuppetType puppetData)
    {
        foreach (var puppet in puppetData.PreferedFitIn)
        {
            if (puppet.IGA_ID.Replace(" ", "") == currentWeaponID.Replace(" ", ""))
            {
                return true;
            }


        }

        return false;
    }

    private void OnModelPicked(PuppetType puppetData)
    {

        // Compares the entry's puppet by reference. Picking the current puppet again does nothing
        // here.
        if (currentPuppet == null || currentPuppet.puppetData != puppetData)
        {
            currentPuppetID = puppetData.puppetId;
            Save_Load.instance.currentData.puppetInfo.PuppetID = currentPuppetID;
            //Refresh the editor of the puppet
            UpdatePuppet();
        }
    }
}
