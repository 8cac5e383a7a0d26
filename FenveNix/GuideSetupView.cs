/*
 * Garage step view for the guide walkthrough. Show puts the editor into guide-setup mode. On the
 * first show after a reset, it builds the default models, the collapsible inspector and the
 * hierarchy, and restores a finished state when the loaded save holds guide data. Later shows
 * re-enable the guide models and reselect the current step's model while the walkthrough is
 * unfinished. ValidateView lets the garage move on only when CanContinue is set, and otherwise
 * posts an error message. Hide disables the models and gizmo tools. ResetUI and ResetScreen clear
 * alreadyCreated so that the next Show rebuilds everything.
 */
using FenveNix.NFTCommon;
using FenveNix.UI;
using SimpleFileBrowser;
using DG.Tweening;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


using TMPro;

public class GuideSetupView : ValidatableView
{
    [SerializeField]
    private GuideEntry guideEntryPrefab;
    [SerializeField]
    private DefaultModelsController defaultModelController;
    [SerializeField]
    private GuideHierarchy guideHierarchy;
    [SerializeField]
    private GuideInspector guideInspector;
    [SerializeField]
    private TogglesManager togglesManager;
    [SerializeField]
    private CollapsibleElement colapseElementInspector;
    [Header("References")]
    [SerializeField]
    private Button continueButton;
    /// <summary>
    /// Public field; in this file it becomes true only when a save with guide data is loaded, and
    /// neither reset method changes it.
    /// </summary>
    public bool CanContinue;
    /// <summary>
    /// Guards the one-time setup in Show. ResetUI and ResetScreen clear it, so the next Show runs
    /// the setup again.
    /// </summary>
    private bool alreadyCreated;
    public override void Initialize()
    {
        base.Initialize();
        guideInspector.InitializeInspector();
    }

    public override async void Show(Dictionary<string, object> args = null)
    {
        base.Show(args);
        HeaderComponent.instance.HeaderControllerState(HeaderComponent.HeaderState.isInGarageEditor);
        // The editor singleton may be absent; the mode and gizmo tool setup are then skipped.
        if (NftEditor.instance != null)
        {
            NftEditor.instance._currentEditorMode = NftEditor.NftEditorMode.GuideSetup;
            togglesManager.HideShowTranslateRotateScaleTools(true);
            togglesManager.NextToogle(NftEditor.instance.editorGyzmo._currentGizmoType);
        }
       
        if (!alreadyCreated)
        {
            if(NftEditor.instance != null)
            {
                // Hands this view's inspector and hierarchy to the guide models handler before the
                // default models and the hierarchy are built.
                NftEditor.instance.guideModelsHandler.guideInspector = guideInspector;
                NftEditor.instance.guideModelsHandler.guideHierarchy = guideHierarchy;
            }
            

            defaultModelController.CreateDefaultModels();
            colapseElementInspector.AtivateCollapse();
            guideHierarchy.InitializeHierarchy();
            alreadyCreated = true;

            // A loaded save that holds the guide parts counts as a finished walkthrough, so continuing
            // is allowed at once and the collapse is turned back off; one saved before this step
            // walks through as a new project does.
            if (Save_Load.instance.isLoaded && Save_Load.instance.currentData.guideModelsInformation != null)
            {
                defaultModelController.LoadModelsInformation();
                guideHierarchy.StepTutorialFinished = true;
                guideHierarchy.LoadedStateEntrys();
                CanContinue = true;
                UpdateButtonState(true);
                colapseElementInspector.DisableCollapse();
            }
        }
        else
        {
            // Repeat shows reuse the already built hierarchy and only switch its models back on.
            guideHierarchy.ModelsState(true);
            if (!guideHierarchy.StepTutorialFinished)
            {
                // Indexes GuideEntrysList by currentStep, so currentStep must be a valid index
                // into that list.
                NftEditor.instance.guideModelsHandler.HandleGuideSelection(guideHierarchy.GuideEntrysList[guideHierarchy.currentStep].GuideModel);
            }
        }
        GarageWindow.SetBackgroundState(false);
    }

    /// <summary>
    /// The goBack and goFowardOnly arguments are ignored; the result depends only on CanContinue.
    /// </summary>
    public override bool ValidateView(out string validationError, bool goBack = false, bool goFowardOnly = false)
    {
        validationError = string.Empty;
        if (CanContinue)
        {
            // A passing check re-enables the guide models before the garage moves on.
            guideHierarchy.ModelsState(true);
            return true;
        }
        else
        {
            // The confirm callback does nothing, so the message only informs and the step stays
            // put.
            GarageWindow.AddMessage(new GarageWindow.DisplayMessage() { Title = "Step by Step Not Finished", MessageType = GarageWindow.DisplayMessageType.ERROR, Subtitle = "Please finish Step by Step to continue", OnConfirmedAction = (bool wantsToQuit) => { }, PositiveMessage = "OK" });
            return false;
        }
    }

    public override void Hide()
    {
        base.Hide();
        guideHierarchy.ModelsState(false);
        togglesManager.HideShowTranslateRotateScaleTools(false);
        // An unfinished walkthrough clears its guide selection by passing null; a finished one
        // closes all hierarchy entries instead.
        if (!guideHierarchy.StepTutorialFinished)
        {
            if (NftEditor.instance != null)
            {
                NftEditor.instance.guideModelsHandler.HandleGuideSelection(null);
            }
        }
        else
        {
            guideHierarchy.CloseAllEntrys();
        }
    }

    /// <summary>
    /// Toggling the Button component stops or restores clicks, and the image alpha becomes 1 when
    /// enabled and 0.5 when disabled, with its RGB kept.
    /// </summary>
    public void UpdateButtonState(bool enable)
    {
        if (enable)
        {

            continueButton.enabled = enable;
            Image garageButton = continueButton.gameObject.GetComponent<Image>();
            garageButton.color = new Color(garageButton.color.r, garageButton.color.g, garageButton.color.b, 1f);
        }
        else
        {
            continueButton.enabled = enable;
            Image garageButton = continueButton.gameObject.GetComponent<Image>();
            garageButton.color = new Color(garageButton.color.r, garageButton.color.g, garageButton.color.b, 0.5f);
        }
    }


    /// <summary>
    /// Clears the inspector and hierarchy, forces setup to rerun and dims the button, but unlike
    /// ResetScreen it leaves the default models untouched.
    /// </summary>
    public void ResetUI()
    {
        guideInspector.ResetUI();
        guideHierarchy.ResetUI();
        alreadyCreated = false;
        UpdateButtonState(false);
    }
    public override void ResetScreen()
    {
        base.ResetScreen();

        guideInspector.ResetUI();
        guideHierarchy.ResetUI();
        alreadyCreated = false;
        // This default-model reset is the step that ResetUI leaves out.
        defaultModelController.ResetDefaults();
        UpdateButtonState(false);
    }
}
