/*
 * Shows or hides the tutorial panel from a single DontShowTutorial flag, which toggles and buttons
 * set and which is saved with the menu data; a label shows the matching text.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MenuBase
{
    public bool DontShowTutorial;
    public GameObject TutorialRoot;
    public List<Toggle> Toggles;
    
    public List<TutorialBase> TutorialsRoots;

    public TextMeshProUGUI showUITxt;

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
        // Each toggle starts at the current flag, and any change to one sets the shared flag to
        // that toggle's value.
        foreach (var item in Toggles)
        {
            item.isOn = DontShowTutorial;
            // Toggles only change the flag; the panel and label update on the next
            // ConfirmHideTutorial or ChangeTutorialStatusUI, and the other toggles are not
            // resynced.
            item.onValueChanged.AddListener((value) =>
            {
                DontShowTutorial = value;
            });
        }
    }

    /// <summary>
    /// Sets the flag without touching the panel or the label.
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
        // Example: a false flag becomes true, the panel hides and the label reads Show again
        // Tutorial; the toggles keep their old state.
        DontShowTutorial = !DontShowTutorial;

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

    /// <summary>
    /// Only sets the flag; the panel and label follow it in Start or in the methods above.
    /// </summary>
    public override void LoadContent(SaveMenuData data)
    {
        DontShowTutorial = data.TutorialTips_Data.TutorialStatus;
    }
}
