/*
 * Menu that shows or hides the tutorial root according to a saved "don't show" flag. Start applies
 * the flag to the root, the label and every toggle, then makes each toggle write its value back
 * into the flag. ChangeTutorialStatusUI flips the flag and applies it, and ConfirmHideTutorial
 * applies it as it stands. SaveContent and LoadContent carry the flag through SaveMenuData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_Manager : MenuBase
{
    public bool DontShowTutorial = false;
    public GameObject TutorialRoot;
    public List<UnityEngine.UI.Toggle> Toggles;
    public List<TutorialBase> TutorialsRoots;
    public TMPro.TextMeshProUGUI showUITxt;
    void Start()
    {
        if (DontShowTutorial)
        {
            TutorialRoot.SetActive(false);
            showUITxt.text = "Show again Tutorial";
        }            
        else
        {
            TutorialRoot.SetActive(true);
            showUITxt.text = "Dont Show again Tutorial";
        }

        foreach (var toggle in Toggles)
        {
            // Setting isOn before AddListener means the initial value does not trigger the new
            // handler.
            toggle.isOn = DontShowTutorial;

            toggle.onValueChanged.AddListener((value) => {
                // Each toggle stores its own value as the flag.
                DontShowTutorial = value;
            });
        }
    }

    /// <summary>
    /// Only sets the flag; the root and label change on the next ConfirmHideTutorial or
    /// ChangeTutorialStatusUI call.
    /// </summary>
    public void DontShowTutotialEver()
    {
        DontShowTutorial = true;

    }

    public void ConfirmHideTutorial()
    {
        if (DontShowTutorial)
        {

            TutorialRoot.SetActive(false);
        }

        if (DontShowTutorial)
        {
            TutorialRoot.SetActive(false);
            showUITxt.text = "Show again Tutorial";
        }            
        else
        {
            TutorialRoot.SetActive(true);
            showUITxt.text = "Dont Show again Tutorial";
        }

    }
    

    public void ChangeTutorialStatusUI()
    {

        DontShowTutorial=!DontShowTutorial;

        
        
        if (DontShowTutorial)
        {

            TutorialRoot.SetActive(false);
            showUITxt.text = "Show again Tutorial";
        }            
        else
        {
            TutorialRoot.SetActive(true);
            showUITxt.text = "Dont Show again Tutorial";
        }
       
    }

    public override void SaveContent(SaveMenuData data)
    {
        data.TutorialTips_Data = new SaveMenuData.Menu_TutorialTips(DontShowTutorial);
    }

    public override void LoadContent(SaveMenuData data)
    {
        // Only restores the flag; the root and label follow it once Start or a later status call
        // applies it.
        DontShowTutorial =data.TutorialTips_Data.TutorialStatus;
    }

}
