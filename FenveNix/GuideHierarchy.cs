/*
 * Builds the guide list from prefab rows, runs the step-by-step tour over it, and then switches to
 * a free editing mode. Each CloseGuide on a row raises NextInTutorial, which opens the following
 * row and advances currentStep; past the last row the tour is marked finished and a message is
 * posted whose confirmation shows every row's edit button and lets setup continue. Once
 * StepTutorialFinished is true, selection events open one row for editing and show the transform
 * tools. The UnityEvents get their listeners in Start, so raising them before Start has run has no
 * effect here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GuideHierarchy : MonoBehaviour
{
    //COMPONENT REFERENCES
    [SerializeField] private GuideSetupView guideSetupView;
    [SerializeField] private GuideEntry guidePrefab;

    [SerializeField] private Transform rootHierarchy;

    public List<GuideEntry> GuideEntrysList;


    [SerializeField] private TogglesManager togglesManager;

    //STEP CONTROLLER
    public UnityEvent NextInTutorial;
    public int currentStep = 0;
    public bool StepTutorialFinished = false;

    //COACH MARK
    [SerializeField] ChoachMark guideCoachMark;
    /// <summary>
    /// Stays false while InitializeHierarchy closes every row, so the chained NextInTutorial calls
    /// from those closes cannot end the tour.
    /// </summary>
    bool FinishedCreating = false;


    public UnityEvent<GuideEntry> OnEntrySelection;
    public UnityEvent CloseEntrys;
    public UnityEvent<GameObject> OpenEntry;

    void Start()
    {
        NextInTutorial.AddListener(NextInTutorialGuide);
        OnEntrySelection.AddListener(OpenSelectedEntry);

        CloseEntrys.AddListener(CloseAllEntrys);
        OpenEntry.AddListener(OpenCurrentEntry);
    }

    public void CreateHierarchyEntry(DefaultModelsInfo info, GameObject model)
    {
        GuideEntry guideEntry = Instantiate(guidePrefab, rootHierarchy);
        guideEntry.Initialize(info, model, this);
        GuideEntrysList.Add(guideEntry);

    }
    public void InitializeHierarchy()
    {
        FinishedCreating = false;
        // Closing each row raises NextInTutorial, which opens later rows and moves currentStep
        // along; the lines after the loop undo that by reopening row 0 and resetting currentStep.
        foreach (GuideEntry entry in GuideEntrysList)
        {
            entry.FristSelection = true;
            entry.CloseGuide(); 

        }

        // Needs at least one row, since row 0 is indexed directly.
        GuideEntrysList[0].OpenGuide();
        currentStep = 0;
        StepTutorialFinished = false;
        FinishedCreating = true;
    }

    public void ResetUI()
    {
        foreach (GuideEntry entry in GuideEntrysList)
        {
            Destroy(entry.gameObject);
        }

        GuideEntrysList.Clear();
        currentStep = 0;
        StepTutorialFinished = false;
    }

    private void NextInTutorialGuide()
    {
        if (StepTutorialFinished) return;
        // The coach mark is shown again unless it has been closed.
        if (!guideCoachMark.isClosed && !guideCoachMark.gameObject.activeInHierarchy)
        {
            guideCoachMark.gameObject.SetActive(true);
        }

        // Example with three rows: from step 0 or 1 this opens the next row; from step 2, 3 is not
        // less than 3, so control falls through to end the tour.
        if (currentStep + 1 < GuideEntrysList.Count)
        {
            GuideEntrysList[currentStep + 1].OpenGuide();
            currentStep++;
            return;
        }

        if (!FinishedCreating) return;
        StepTutorialFinished = true;
        GarageWindow.AddMessage(new GarageWindow.DisplayMessage
        {
            Title = "Step by Step Finished",
            MessageType = GarageWindow.DisplayMessageType.INFO,
            Subtitle = "Step by step finished now we can edit the guide or continue",
            OnConfirmedAction = (bool wantsToQuit) =>
            {
                foreach (GuideEntry entry in GuideEntrysList)
                {
                    entry.EntryButton.gameObject.SetActive(true);
                    guideSetupView.UpdateButtonState(true);
                    guideSetupView.CanContinue = true;
                }
            },
            PositiveMessage = "OK",
        });
    }

    //HIERARCHY METHODS

    public void OpenSelectedEntry(GuideEntry entry)
    {
        // The order matters: each close clears the model selection, so the chosen row is opened
        // last to keep its model selected.
        foreach (GuideEntry guides in GuideEntrysList)
        {
            guides.CloseGuide();
        }
        entry.OpenEditGuide();
        Debug.Log("oi");

        togglesManager.HideShowTranslateRotateScaleTools(true);

    }

    public void CloseAllEntrys()
    {
        // Before the tour has finished this does nothing, so the tour's own row order is left
        // alone.
        if (StepTutorialFinished)
        {
            foreach (GuideEntry guides in GuideEntrysList)
            {
                guides.CloseGuide();
            }
            Debug.Log("CLOSED ALL");
            togglesManager.HideShowTranslateRotateScaleTools(false);
        }

    }
    public void LoadedStateEntrys()
    {
        foreach (GuideEntry guides in GuideEntrysList)
        {
            guides.LoadedGuideState();
        }
    }

    public void OpenCurrentEntry(GameObject model)
    {
        if (StepTutorialFinished)
        {
            foreach (GuideEntry guides in GuideEntrysList)
            {
                guides.CloseGuide();
            }
            foreach (GuideEntry guides in GuideEntrysList)
            {
                // Rows are matched to the model by reference, and only the first match is opened.
                if (guides.GuideModel == model)
                {
                    guides.OpenEditGuide();

                    togglesManager.HideShowTranslateRotateScaleTools(true);
                    return;
                }
            }
        }
    }

    public void ModelsState(bool state)
    {
        if (GuideEntrysList.Count > 0)
        {
            foreach (GuideEntry guides in GuideEntrysList)
            {
                guides.GuideModel.SetActive(state);

            }
        }
    }
}
