/*
 * Lets the user pick a puppet in the garage flow, showing the weapon type of the current NFT's
 * selected secondary type and filling PuppetLibrary with puppets. LoadContent restores the puppet
 * whose id matches the saved puppet information. ValidateView writes the chosen id back to both
 * the current NFT and the save data. savedPuppetIndex holds the last saved id so
 * VerifyIfHadChanges can compare the current choice against it.
 */
using FenveNix.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


public class ChoosePuppetView : ValidatableView
{
    [Header("Data")]
    [SerializeField] public PuppetDataInformation puppetsData;


    [Header("Refs")]
    [SerializeField] private TextMeshProUGUI WeaponTypeTxt;
    [SerializeField] public TextMeshProUGUI PuppetNameTxt;
    [SerializeField] public GameObject PuppetHolder;
    [SerializeField] GameObject PuppetVizualize;

    [Header("Scripts")]
    [SerializeField] PuppetLibraryElement PuppetLibrary;

    public string WeaponType;
    /// <summary>
    /// Set here by LoadContent; ValidateView accepts the step only when both this and
    /// currentPuppetGameobject are non-null.
    /// </summary>
    public PuppetType currentChoosedPuppet;
    public GameObject currentPuppetGameobject;
    /// <summary>
    /// Empty means no puppet has been loaded or saved yet, in which case VerifyIfHadChanges defers
    /// to the base view.
    /// </summary>
    public string savedPuppetIndex = "";

    public override void Initialize()
    {
        base.Initialize();
        // The puppet preview stays hidden until Show turns it on, and Hide turns it off again.
        PuppetVizualize.SetActive(false);
        PuppetNameTxt.text = "";
    }

    public void ResetPuppetView()
    {
        PuppetLibrary.ResetLibrary();
    }

    public override void ResetScreen()
    {
        base.ResetScreen();
        PuppetLibrary.ResetLibrary();
    }
    public override void Show(Dictionary<string, object> args = null)
    {
        base.Show(args);

       

        GarageManager.instance.header.SetHeaderText("Choose Puppet Type");
        PuppetVizualize.SetActive(true);

        GarageWindow.SetBackgroundState(true);

        WeaponType = GarageStorageData.Instance.GetCurrentNFT().IGASelectedSecondaryType.IGA_Label_Name;
        // The label is written before spaces are stripped, so the screen shows "Heavy Blade" while
        // WeaponType ends up as "HeavyBlade".
        SetUi();
        WeaponType = WeaponType.Replace(" ", "");
        PuppetLibrary.FillWithPuppets();

    }

    public override void Hide()
    {
        base.Hide();
        PuppetVizualize.SetActive(false);
    }

    public override bool VerifyIfHadChanges()
    {
        if (savedPuppetIndex != "")
        {
            if (currentChoosedPuppet.puppetId != savedPuppetIndex) {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return base.VerifyIfHadChanges();
        }
    }

    public override void LoadContent()
    {
        base.LoadContent();

        foreach (PuppetCategoryType p in puppetsData.PuppetsData)
        {

            foreach (PuppetType pp in p.puppets)
            {
                // The loop does not stop at a match, so if several puppets share the saved id, the
                // last one visited wins.
                if (pp.puppetId == Save_Load.instance.currentData.puppetInfo.PuppetID)
                {
                    
                    currentChoosedPuppet = pp;
                    savedPuppetIndex = currentChoosedPuppet.puppetId;
                    PuppetLibrary.OnModelPicked(currentChoosedPuppet);
                }
            }
        }
    }

    public override bool ValidateView(out string validationError, bool goBack = false, bool goFowardOnly = false)
    {
        validationError = string.Empty;

        // Going back skips the check, so leaving the screen is never blocked by a missing choice.
        if (goBack)
        {
            return true;
        }

        if (currentChoosedPuppet != null && currentPuppetGameobject != null)
        {
     
            GarageStorageData.Instance.GetCurrentNFT().PuppetID = currentChoosedPuppet.puppetId;
      
            Save_Load.instance.currentData.puppetInfo = new NftData.NFT_PuppetInformation(currentChoosedPuppet.puppetId);
            // Updating the saved id makes VerifyIfHadChanges report no changes until another
            // puppet is picked.
            savedPuppetIndex = currentChoosedPuppet.puppetId;
            return true;

        }
        else{
            validationError = "Puppet not choosed";
            GarageWindow.AddMessage(new GarageWindow.DisplayMessage
            {
                MessageType = GarageWindow.DisplayMessageType.ERROR,
                Title = "Puppet Not Choosed",
                Subtitle = "Puppet not choosed , please select one option !",
                PositiveMessage = "Ok",
                OnConfirmedAction = (wantsToQuit) => { return; },
            });
            return false;
        }
    }

    private void SetUi()
    {
        WeaponTypeTxt.text = $"Weapon Type : {WeaponType}";

    }





}
